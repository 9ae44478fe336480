/*
 * Asset load operation for Item bundles, reporting error code 10000014.
 */
namespace AssetBundles
{
	public class ItemAssetBundleLoadAssetOperation : AssetBundleLoadAssetOperation
	{
		protected override int ErrorCode { get { return 10000014; } }
	}
}
