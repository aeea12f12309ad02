/*
 * Runs a star-rating row. Every star starts transparent. Clicking star num (zero-based) makes
 * stars 0 to num opaque and the rest transparent, then raises the static onNewratingEvent with
 * num. Because the event is static, subscribers hear ratings from every instance.
 */
namespace TalroDor.VSRATE
{
    using UnityEngine;
    using UnityEngine.UI;

    public class StarsManager : MonoBehaviour
    {
        public delegate void OnNewratingEventHandler(int index);
        public static event OnNewratingEventHandler onNewratingEvent;

        public GameObject[] stars;

        private void Awake ()
        {
            for (int i = 0; i < stars.Length; i++)
            {
                SetColorAlpha(stars[i], 0);
            }
        }

        public void OnClicked (int num)
        {
            // num must be below stars.Length, or indexing throws. With 5 stars and num 2, the
            // first three become opaque.
            for (int i = 0; i <= num; i++)
            {
                SetColorAlpha(stars[i], 1);
            }

            for (int i = num + 1; i < stars.Length; i++)
            {
                SetColorAlpha(stars[i], 0);
            }

            if (onNewratingEvent != null)
                onNewratingEvent(num);
        }

        private void SetColorAlpha (GameObject obj, float alpha)
        {
            // Only alpha changes; the Image's RGB is kept.
            Color color = obj.GetComponent<Image>().color;
            color.a = alpha;
            obj.GetComponent<Image>().color = color;
        }
    }
}
