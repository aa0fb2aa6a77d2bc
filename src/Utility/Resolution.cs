namespace LansaNo.Utility
{
    /// <summary>
    /// The design size of the screen that layouts are made for.
    /// </summary>
    public static class Resolution
    {
        public const int DefaultWidth = 640;
        public const int DefaultHeight = 1136;
    }
}
