/*
 * Team edit screen states, valued 0 to 4 in declaration order.
 */
namespace Allavo.View.TeamEdit
{
    // チーム編集画面の状態
    public enum TeamEditStateType
    {
        TeamList,
        PositionEdit,
        LeaderEdit,
        FormationEdit,
        AutoEdit,
    }
}
