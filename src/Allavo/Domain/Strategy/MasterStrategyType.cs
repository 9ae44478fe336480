/*
 * Numbers the strategy kinds from master data 1 to 4.
 */
namespace Allavo.Domain.Strategy
{
    // 作戦の種類（マスタの作戦種別）
    public enum MasterStrategyType
    {
        Shoot = 1,
        Dribble,
        Pass,
        Defense,
    }
}
