namespace Allavo.Core
{
<<<<<<< HEAD
	// 背景アセットの種類
	public enum BgCategory
	{
		BackGround,	// background_XXXXX
		Costume,	// bg_costume_XXXXX
=======
	// 背景画像の種類 (アセット名の接頭辞が変わる)
	public enum BgCategory
	{
		BackGround,
		Costume,
>>>>>>> domain
	}
}
