namespace Allavo.Domain.Scenario
{
    /// <summary>
    /// アルバムで扱うシナリオ種別 (シナリオIDの先頭2桁、ScenarioId.ScnearioType と同じ値).
    /// </summary>
    public enum ScenarioType
    {
        TOP_PAGE = 1,
        BOND,
        COSTUME,
        EVENT,
    }
}
