/*
 * NonSpecial is 0, and the four play styles take 1 to 4, from Shoot through Defense.
 */
namespace Allavo.Domain.Chara
{
    /// <summary>
    /// 得意なプレー（m_chara の position_style_id、結果コメントのステータス種類）
    /// </summary>
    public enum PositionStyleStatus
    {
        NonSpecial = 0,
        Shoot = 1,
        Dribble = 2,
        Pass = 3,
        Defense = 4,
    }
}
