/*
 * Asset load operation for Adv bundles; its error alert shows code 10000004.
 */
namespace AssetBundles
{
	public class AdvAssetBundleLoadAssetOperation : AssetBundleLoadAssetOperation
	{
		protected override int ErrorCode { get { return 10000004; } }
	}
}
