// Plain stand-in for BestHTTP's header helpers: a header's list of key/value entries and the string
// reading extensions its parsers use.
using System;
using System.Collections.Generic;

namespace BestHTTP.Extensions
{
    public class HeaderValue
    {
        public HeaderValue(string key) { Key = key; }
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class KeyValuePairList
    {
        public List<HeaderValue> Values { get; protected set; }
    }

    public static class Extensions
    {
        /// <summary>Skips white space, reads while block holds, then steps over the character that ended it.</summary>
        public static string Read(this string str, ref int pos, Func<char, bool> block, bool needResult = true)
        {
            if (pos >= str.Length) return string.Empty;
            str.SkipWhiteSpace(ref pos);
            int start = pos;
            while (pos < str.Length && block(str[pos])) pos++;
            var result = needResult ? str.Substring(start, pos - start) : null;
            pos++;
            return result;
        }

        public static string Read(this string str, ref int pos, char block, bool needResult = true)
        {
            return str.Read(ref pos, ch => ch != block, needResult);
        }

        /// <summary>A quoted text without its quotes, or an unquoted one up to ',' or ';'; then steps past the separator.</summary>
        public static string ReadPossibleQuotedText(this string str, ref int pos)
        {
            if (pos >= str.Length) return string.Empty;
            if (str[pos] != '"') return str.Read(ref pos, ch => ch != ',' && ch != ';');
            str.Read(ref pos, '"', false);
            var result = str.Read(ref pos, '"');
            str.Read(ref pos, ',', false);
            return result;
        }

        public static void SkipWhiteSpace(this string str, ref int pos)
        {
            while (pos < str.Length && char.IsWhiteSpace(str[pos])) pos++;
        }

        public static string TrimAndLower(this string str)
        {
            return str == null ? null : str.Trim().ToLowerInvariant();
        }
    }
}
