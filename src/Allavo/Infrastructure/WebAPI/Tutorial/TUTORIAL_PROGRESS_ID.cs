namespace Allavo.Infrastructure.WebAPI.Tutorial
{
	/// <summary>チュートリアルの進行度 (m_tutorial_progress)</summary>
	public enum TUTORIAL_PROGRESS_ID
	{
		SOCCER = 1,				// 試合中
		SOCCER_BEFORE = 24,		// 試合前
	}
}
