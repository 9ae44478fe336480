/*
 * Asset load operation for Sd bundles, reporting error code 10000018.
 */
namespace AssetBundles
{
	public class SdAssetBundleLoadAssetOperation : AssetBundleLoadAssetOperation
	{
		protected override int ErrorCode { get { return 10000018; } }
	}
}
