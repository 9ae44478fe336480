/*
 * The values are the positions 0, 1 and 2, so reordering them changes their numbers.
 */
namespace Allavo.View.AllavoMap
{
	// キズナマップ画面の初期表示 (SceneArg.AllavoMap_SceneState、AllavoMapScene.AllavoMapSceneState と同じ並び)
	public enum State
	{
		Top,
		Chara,
		Costume,
	}
}
