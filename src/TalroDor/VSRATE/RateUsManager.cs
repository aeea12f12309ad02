namespace TalroDor.VSRATE
{
    using UnityEngine;

    /// <summary>
    /// Shows and hides the rating window that holds StarsManager. A rating hides the window and
    /// opens the store page through storeButton.
    /// </summary>
    public class RateUsManager : MonoBehaviour
    {
        private static RateUsManager instance;

        public GameObject rateUsWindow;
        public URLButton storeButton;

        private void Awake ()
        {
            instance = this;
            rateUsWindow.SetActive(false);
            StarsManager.onNewratingEvent += OnNewRating;
        }

        private void OnDestroy ()
        {
            StarsManager.onNewratingEvent -= OnNewRating;
        }

        public static void ShowRateUsMessage ()
        {
            ShowRateUs(true);
        }

        public static void ShowRateUs (bool show)
        {
            if (instance != null)
                instance.rateUsWindow.SetActive(show);
        }

        public static bool RateUsIsVisible ()
        {
            return instance != null && instance.rateUsWindow.activeSelf;
        }

        private void OnNewRating (int index)
        {
            ShowRateUs(false);
            storeButton.RateUs();
        }
    }
}
