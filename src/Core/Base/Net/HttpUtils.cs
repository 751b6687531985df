using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixdalor.Core.Base.Net
{
    public class HttpUtils
    {
        /// <summary>
        /// Joins base URL and path with one slash and appends the escaped query; a null value goes
        /// through as empty.
        /// </summary>
        public static string GetUrl(string baseUrl, string path, Dictionary<string, string> param)
        {
            string url = baseUrl.TrimEnd('/') + "/" + path.TrimStart('/');
            if (param == null || param.Count == 0)
            {
                return url;
            }
            return url + "?" + string.Join("&", param.Select(p =>
                Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
        }

        /// <summary>
        /// "a=1&amp;b=x%20y" gives {a: "1", b: "x y"}; a name without "=" gets an empty value.
        /// </summary>
        public static Dictionary<string, string> ParseQuery(string query)
        {
            var result = new Dictionary<string, string>();
            foreach (string pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                result[Unescape(key)] = eq < 0 ? string.Empty : Unescape(pair.Substring(eq + 1));
            }
            return result;
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }
}
