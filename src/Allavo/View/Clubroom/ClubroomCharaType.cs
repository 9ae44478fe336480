namespace Allavo.View.Clubroom
{
	// クラブルームで加入時に特別な案内があるキャラ (キャラID)
	public enum ClubroomCharaType
	{
		Saiko = 19,	// 紗子: 加入後に章キーのTIPSを出す
	}
}
