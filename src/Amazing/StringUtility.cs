/*
 * String extension and helper methods for zero padding, fixed-width line wrapping, stripping
 * angle-bracket tags and appending URL query parameters.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Amazing
{
    public static class StringUtility
    {
        // 桁数に満たない分を 0 で埋める (例: 12.fillZero(5) => "00012")
        public static string fillZero(this int value, int digit)
        {
            // The D format only pads: 123456 with 5 digits stays six digits, and -12 with 5 gives
            // "-00012" with the sign before the padding.
            return value.ToString("D" + digit);
        }

        // length 文字ごとに改行を入れる(元の改行で数え直す)
        public static string LineBreakString(this string text, int length)
        {
            if (string.IsNullOrEmpty(text) || length <= 0) return text;
            var sb = new StringBuilder();
            int count = 0;
            foreach (char c in text)
            {
                if (c == '\n')
                {
                    count = 0;
                }
                else if (count == length)
                {
                    // The break goes in before the next character once length characters are
                    // counted, so "abcdef" with length 3 becomes "abc\ndef" with no trailing
                    // break.
                    sb.Append('\n');
                    count = 0;
                }
                if (c != '\n') count++;
                sb.Append(c);
            }
            return sb.ToString();
        }

        // リッチテキストのタグ(<color=red> など)を取り除く
        public static string removalTag(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            // Removes any text between < and > that holds no further angle bracket, so "a
            // <b>c</b>" becomes "a c" and a lone "<" is kept.
            return Regex.Replace(text, "<[^<>]*>", string.Empty);
        }

        // URL にクエリパラメータを追加する
        public static string AddQuery(string url, string key, string value)
        {
            // Only the presence of "?" is checked, so a URL that already has a query gets
            // "&key=value"; a null value is sent as empty, giving "key=".
            string separator = url.Contains("?") ? "&" : "?";
            return url + separator + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
