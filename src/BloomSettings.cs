using System;

namespace Honor_in_Vengeance_II
{
    /// <summary>
    /// How BloomComponent treats the finished scene. Pixels brighter than BloomThreshold (0 to 1)
    /// are blurred over BlurAmount texels (above 0) and added back; each of the bloom and the base
    /// scene is scaled by its intensity and its saturation (0 grey, 1 unchanged) before mixing.
    /// </summary>
    public class BloomSettings
    {
        public readonly float BloomThreshold;
        public readonly float BlurAmount;
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        public BloomSettings(float bloomThreshold, float blurAmount, float bloomIntensity, float baseIntensity, float bloomSaturation, float baseSaturation)
        {
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        /// <summary>
        /// BloomComponent starts on preset 0, flight uses 5 and the pause menu 7.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            //                Threshold  Blur  Bloom  Base  BloomSat  BaseSat
            new BloomSettings(0.25f,     4,    1.25f, 1,    1,        1),      // 0 default
            new BloomSettings(0,         3,    1,     1,    1,        1),      // 1 soft glow over everything
            new BloomSettings(0.5f,      8,    2,     1,    0,        1),      // 2 white halos
            new BloomSettings(0.25f,     4,    2,     1,    2,        0),      // 3 vivid glow on a grey scene
            new BloomSettings(0,         2,    1,     0.1f, 1,        1),      // 4 dreamy blur
            new BloomSettings(0.35f,     3,    1.5f,  1,    1.2f,     1),      // 5 flight: lasers, engines and fire glow
            new BloomSettings(0.5f,      2,    1,     1,    1,        1),      // 6 subtle
            new BloomSettings(0.6f,      6,    0.5f,  0.4f, 0,        0.2f),   // 7 paused: dim and nearly grey
        };
    }
}
