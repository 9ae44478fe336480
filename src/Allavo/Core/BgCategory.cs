namespace Allavo.Core
{
	// 背景画像の種類 (アセット名の接頭辞が変わる)
	public enum BgCategory
	{
		BackGround,
		Costume,
	}
}
