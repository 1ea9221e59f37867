/*
 * String helpers: emptiness tests, product-name comparison that ignores the registered and
 * trademark signs, trimming, finding a web address in a text, a short stable hash of a string,
 * the HECI version text and the quoted parts of a message.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Intel.EVLEVIA.Utils
{
    public static class StringUtils
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// True also for a string of white space only.
        /// </summary>
        public static bool IsTrimmedStringNullOrEmpty(this string str)
        {
            return str == null || str.Trim().Length == 0;
        }

        /// <summary>
        /// True also for no address.
        /// </summary>
        public static bool IsTrimmedStringNullOrEmpty(Uri uri)
        {
            return uri == null || IsTrimmedStringNullOrEmpty(uri.OriginalString);
        }

        /// <summary>
        /// Lower case with the signs written out, so "Name®" and "name(R)" compare equal.
        /// </summary>
        public static string ToLowerReplaceCopyrights(this string str)
        {
            if (str == null)
            {
                return null;
            }
            return str.ToLowerInvariant().Replace("®", "(r)").Replace("™", "(tm)").Replace("©", "(c)");
        }

        /// <summary>
        /// Lower case with the written-out signs turned back into the sign characters.
        /// </summary>
        public static string ToLowerReplaceWithCopyrights(string str)
        {
            if (str == null)
            {
                return null;
            }
            return str.ToLowerInvariant().Replace("(r)", "®").Replace("(tm)", "™").Replace("(c)", "©");
        }

        /// <summary>
        /// The SHA-256 of the UTF-8 text in upper-case hex, cut to at most maxLength characters;
        /// the same text always gives the same hash.
        /// </summary>
        public static string GetHashString(this string str, int maxLength)
        {
            byte[] hash;
            using (var sha = SHA256.Create())
            {
                hash = sha.ComputeHash(Encoding.UTF8.GetBytes(str));
            }
            var hex = BitConverter.ToString(hash).Replace("-", string.Empty);
            return hex.Length > maxLength ? hex.Substring(0, maxLength) : hex;
        }

        /// <summary>
        /// The text without the white space around it.
        /// </summary>
        public static string TrimStringWhiteSpace(this string str)
        {
            return str.Trim();
        }

        /// <summary>
        /// True when the text holds a web address (http://, https:// or www.).
        /// </summary>
        public static bool IsTextContainWebSite(this string str)
        {
            return str != null && Regex.IsMatch(str, @"(https?://|www\.)\S+", RegexOptions.IgnoreCase);
        }

        public static string HeciVersionFromUintsToString(uint major, uint minor, uint hotfix, uint build)
        {
            return string.Format("{0}.{1}.{2}.{3}", major, minor, hotfix, build);
        }

        /// <summary>
        /// Every piece of text that stands between a start and the following end delimiter, in
        /// order; for example the quoted names in "device "a" and "b"".
        /// </summary>
        public static string[] GetSubStrings(string str, string start, string end)
        {
            var subStrings = new List<string>();
            if (str == null)
            {
                return subStrings.ToArray();
            }

            int index = 0;
            while (true)
            {
                int startIndex = str.IndexOf(start, index, StringComparison.Ordinal);
                if (startIndex < 0)
                {
                    break;
                }
                startIndex += start.Length;
                int endIndex = str.IndexOf(end, startIndex, StringComparison.Ordinal);
                if (endIndex < 0)
                {
                    break;
                }
                subStrings.Add(str.Substring(startIndex, endIndex - startIndex));
                index = endIndex + end.Length;
            }
            return subStrings.ToArray();
        }
    }
}
