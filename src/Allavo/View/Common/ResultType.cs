/*
 * Which of three result pages the result screen is currently showing.
 */
namespace Allavo.View.Common
{
    /// <summary>
    /// 結果画面で表示中の結果
    /// </summary>
    public enum ResultType
    {
        COMMENT,
        USER,
        CHARACTER,
    }
}
