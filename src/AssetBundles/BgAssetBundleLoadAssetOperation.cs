/*
 * Asset load operation for Bg bundles, reporting error code 10000008.
 */
namespace AssetBundles
{
	public class BgAssetBundleLoadAssetOperation : AssetBundleLoadAssetOperation
	{
		protected override int ErrorCode { get { return 10000008; } }
	}
}
