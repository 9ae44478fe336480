/*
 * Asset load operation for Banner bundles, reporting error code 10000006.
 */
namespace AssetBundles
{
	public class BannerAssetBundleLoadAssetOperation : AssetBundleLoadAssetOperation
	{
		protected override int ErrorCode { get { return 10000006; } }
	}
}
