namespace Allavo.Data.Master
{
	// m_manga_performance の CharaData ("所属,続柄,人数|…") の列番号と値
	public enum EMangaCharaData
	{
		// 列
		AFFILIATION = 0,				// 所属
		RELATION = 1,					// 続柄
		COUNT = 2,						// 人数

		// 所属
		AFFILIATION_MEMBER = 1,			// 自陣
		AFFILIATION_ENEMY = 2,			// 敵陣

		// 続柄
		RELATION_NONE = 0,				// 指定なし (モブ)
		RELATION_MY = 1,				// 主人公
		RELATION_MY_TEAM = 2,			// 味方
		RELATION_MY_TEAM_OTHER = 3,		// 味方 (その他)
		RELATION_ENEMY = 4,				// 相手
	}
}
