namespace Allavo.Domain.Album
{
	/// <summary>
	/// アルバムのコンテンツの種類.
	/// </summary>
	public enum ContentType
	{
		None,
		Content,
		Scenario,
		Voice,
		CG,
	}
}
