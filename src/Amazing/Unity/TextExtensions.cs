/*
 * SetText calls string.Format only when arguments are passed, so braces in a plain string are
 * shown as they are.
 */
using UnityEngine.UI;

namespace Amazing.Unity
{
    public static class TextExtensions
    {
        // 書式付きで文字列を設定する (引数が無ければそのまま)
        public static void SetText(this Text text, string format, params object[] args)
        {
            text.text = args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
