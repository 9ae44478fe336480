/*
 * Numbers the sort keys for position editing from 0, with Name first.
 */
namespace Allavo.Domain.TeamEdit
{
    // ポジション編集の並び順
    public enum PositionEditSortType
    {
        Name,
        Shoot,
        Dribble,
        Pass,
        Defense,
    }
}
