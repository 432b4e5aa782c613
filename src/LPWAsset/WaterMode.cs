/*
 * Bit-flag water modes that can be combined.
 */
namespace LPWAsset {
    [System.Flags]
    public enum WaterMode {
        /// <summary>
        /// Zero, meaning no flag bits are set.
        /// </summary>
        Simple     = 0,
        Reflective = 1,
        Refractive = 2,
    }
}
