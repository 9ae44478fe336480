/*
 * Formation bonus status kinds, numbered from Shoot = 1 through Defense = 4.
 */
namespace Allavo.Data.Master
{
    public class MasterFormationStatusRecord
    {
        // フォーメーション補正のステータス種別（Formation.GetFormationParam の種別）
        public enum StatusType
        {
            Shoot = 1,
            Dribble,
            Pass,
            Defense,
        }
    }
}
