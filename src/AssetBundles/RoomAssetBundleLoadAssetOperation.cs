/*
 * Asset load operation for Room bundles, reporting error code 10000020.
 */
namespace AssetBundles
{
	public class RoomAssetBundleLoadAssetOperation : AssetBundleLoadAssetOperation
	{
		protected override int ErrorCode { get { return 10000020; } }
	}
}
