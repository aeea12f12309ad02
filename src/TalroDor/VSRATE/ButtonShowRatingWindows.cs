/*
 * Toggles the rate-us window and keeps this button's label in step with its visibility. Update
 * refreshes the label every frame, so it follows visibility changes made anywhere.
 */
namespace TalroDor.VSRATE
{
    using UnityEngine;
    using UnityEngine.UI;

    public class ButtonShowRatingWindows : MonoBehaviour
    {

        public Text text;

        private void Update ()
        {
            SetText();
        }

        public void OnClicked ()
        {
            // Requests the opposite of the current visibility.
            RateUsManager.ShowRateUs(!RateUsManager.RateUsIsVisible());
        }

        private void SetText ()
        {
            if (RateUsManager.RateUsIsVisible())
            {
                text.text = "Hide Rating Windows";
            }
            else
            {
                text.text = "Show Rating Windows";
            }
        }
    }
}
