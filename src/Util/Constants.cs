namespace Norvezo.Util
{
    public static class Constants
    {
        /// <summary>
        /// Base the fable, insight and release pages are fetched from, with no trailing slash.
        /// </summary>
        public static string URL_BASE => App.BASE_IMAGE_URL;
    }
}
