/*
 * Two icon choices for a status difference: DOWN is 0, UP is 1.
 */
namespace Allavo.View.Soccer
{
    /// <summary>
    /// ステータス差のアイコン（相手より上か下か）
    /// </summary>
    public enum StatusDiffIcon
    {
        DOWN = 0,
        UP = 1,
    }
}
