/*
 * Asset load operation for manga bundles, reporting error code 10000016.
 */
namespace AssetBundles
{
	public class MangaAssetBundleLoadAssetOperation : AssetBundleLoadAssetOperation
	{
		protected override int ErrorCode { get { return 10000016; } }
	}
}
