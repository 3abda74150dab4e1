// Stand-in for SleekRender (mobile post processing): the settings asset and the camera's post process; nothing is drawn.
using UnityEngine;

namespace SleekRender
{
    public class SleekRenderSettings : ScriptableObject
    {
        public bool bloomEnabled = true;
        public float bloomThreshold = 0.6f;
        public float bloomIntensity = 2.5f;
        public Color bloomTint = Color.white;

        public bool colorizeEnabled;
        public Color32 colorize = new Color32(255, 255, 255, 0);

        public bool vignetteEnabled = true;
        public float vignetteBeginRadius = 0.2f;
        public float vignetteExpandRadius = 1.2f;
        public Color vignetteColor = Color.black;

        public bool brightnessContrastEnabled;
        public float contrast;
        public float brightness;
    }

    public class SleekRenderPostProcess : MonoBehaviour
    {
        public SleekRenderSettings settings;
    }
}
