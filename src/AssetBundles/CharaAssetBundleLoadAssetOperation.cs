/*
 * Asset load operation for Chara bundles, reporting error code 10000012.
 */
namespace AssetBundles
{
	public class CharaAssetBundleLoadAssetOperation : AssetBundleLoadAssetOperation
	{
		protected override int ErrorCode { get { return 10000012; } }
	}
}
