/*
 * Asset load operation for Cg bundles, reporting error code 10000010.
 */
namespace AssetBundles
{
	public class CgAssetBundleLoadAssetOperation : AssetBundleLoadAssetOperation
	{
		protected override int ErrorCode { get { return 10000010; } }
	}
}
