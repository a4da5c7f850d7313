namespace BloomPostprocess
{
    /// <summary>
    /// One look for the bloom post-process. It is a class, so the settings a state selects are the
    /// preset object itself: changing the live settings changes the preset.
    /// </summary>
    public class BloomSettings
    {
        /// <summary>
        /// Only what is brighter than this (0 to 1) blooms.
        /// </summary>
        public float BloomThreshold;

        /// <summary>
        /// The spread of the Gaussian blur, in pixels of the half-size bloom image.
        /// </summary>
        public float BlurAmount;

        public float BloomIntensity;
        public float BaseIntensity;
        public float BloomSaturation;
        public float BaseSaturation;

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
        /// 0 is the start-up look, 1 the black book and pause menu (soft and muted), 3 camera mode
        /// (a bright viewfinder), 6 painting (subtle) and 8 a photo being viewed (a saturated
        /// print). The others are spare looks: desaturated, blurry, subtle and saturated.
        /// </summary>
        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings(0.25f, 4, 1.25f, 1, 1, 1),
            new BloomSettings(0.2f, 3, 0.8f, 1, 0.6f, 0.9f),
            new BloomSettings(0.5f, 8, 2, 1, 0, 1),
            new BloomSettings(0.3f, 2, 1.5f, 1, 1, 1),
            new BloomSettings(0, 2, 1, 0.1f, 1, 1),
            new BloomSettings(0.5f, 2, 1, 1, 1, 1),
            new BloomSettings(0.6f, 3, 1.1f, 1, 1, 1),
            new BloomSettings(0.3f, 2, 1.2f, 1, 2, 0),
            new BloomSettings(0.1f, 5, 1, 1, 1.5f, 1.2f),
        };
    }
}
