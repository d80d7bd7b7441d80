/*
 * Turns backslashes in a URL into forward slashes, so a\b gives a/b. Null or empty input returns
 * null.
 */
using System;

namespace Norvezo.Util
{
    public class UrlUtil
    {
        public static string FixUrl(string brokenUrl)
        {
            string fixedUrl = null;
            if (!string.IsNullOrEmpty(brokenUrl))
            {
                fixedUrl = brokenUrl.Replace(@"\", "/");
            }
            return fixedUrl;
        }
    }
}
