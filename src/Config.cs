namespace Solleren
{
    /// <summary>
    /// Fixed layout values shared by the screens.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// Canvas reference height at the reference width of 1242 used throughout the code, i.e.
        /// a 1242x2208 portrait canvas.
        /// </summary>
        public const float SCREEN_CANVAS_SCALER_Y = 2208f;
    }
}
