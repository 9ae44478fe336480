namespace Allavo.Infrastructure.WebAPI.Voice
{
	/// <summary>ボイスのカテゴリー (m_voice の category)</summary>
	public enum VoiceCategoryEnum
	{
		TopPage = 1,
		TopPageSp,
		TopPageCostume,
		EventPass,
		Skill,
	}
}
