/*
 * Scene load operation for manga; it reports the same code, 10000016, as the asset operation.
 */
namespace AssetBundles
{
	/// <summary>
	/// マンガのシーンを読み込む処理
	/// </summary>
	public class MangaAssetBundleLoadOperation : AssetBundleLoadOperation
	{
		protected override int ErrorCode { get { return 10000016; } }
	}
}
