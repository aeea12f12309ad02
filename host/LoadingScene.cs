// The "loading" scene: a slider and the Loading script that loads the scene PlayerData names.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class LoadingScene
    {
        public static void Build()
        {
            GameObject canvas = Ui.Panel("Canvas", null);
            Slider slider = Ui.Add<Slider>("Loading Slider", canvas.transform);
            Ui.Text("Loading Text", canvas.transform, "LOADING...");
            canvas.AddComponent<Loading>().loadingSlider = slider;
        }
    }
}
