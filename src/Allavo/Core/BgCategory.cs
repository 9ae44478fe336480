namespace Allavo.Core
{
	// 背景アセットの種類
	public enum BgCategory
	{
		BackGround,	// background_XXXXX
		Costume,	// bg_costume_XXXXX
	}
}
