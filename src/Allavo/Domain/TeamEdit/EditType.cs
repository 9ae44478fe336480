/*
 * Numbers the automatic team-building kinds from 0 in declaration order.
 */
namespace Allavo.Domain.TeamEdit
{
    // おまかせ編成の種類
    public enum EditType
    {
        Shoot,
        Dribble,
        Pass,
        Defense,
    }
}
