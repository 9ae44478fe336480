/*
 * Static helpers that fill placeholder tokens in master description text. Every occurrence of the
 * token is replaced, and text without the token comes back unchanged.
 */
namespace Allavo.Core
{

    using Allavo.Core;
    using Allavo.Data.Master;


    public class TextReplacer
    {
        public TextReplacer()
        {

        }

        public static string SkillDescription(string text, float param)
        {
            // float.ToString follows the current culture, so "Up #VALUE#" with 1.5 gives "Up 1.5",
            // or "Up 1,5" under a comma-decimal locale.
            text = text.Replace("#VALUE#", param.ToString());
            return text;
        }

        public static string WazaDescriotion(string text, int param)
        {
            text = text.Replace("#PERCENT#", param.ToString());
            return text;
        }

        public static string WazaDescriotionRemovalTag(string text, int param)
        {
            // Fills the percent first, so the token's replacement is already in place before the
            // text goes to removalTag.
            text = WazaDescriotion(text, param);
            text = Amazing.StringUtility.removalTag(text);
            return text;
        }
    }
}
