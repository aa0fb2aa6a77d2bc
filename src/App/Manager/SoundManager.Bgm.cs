namespace LansaNo.App.Manager
{
    public partial class SoundManager
    {
        /// <summary>
        /// BGM
        /// </summary>
        public enum Bgm
        {
            /// <summary>
            /// As with Se, the enum order is the index into the BGM pool.
            /// </summary>
            Main,
        };
    }
}
