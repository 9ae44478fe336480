/*
 * Manager for Room bundles, with its own static load counters.
 */
namespace AssetBundles
{
	public class RoomAssetBundleManager : AssetBundleManager<RoomAssetBundleLoadAssetOperation>
	{
	}
}
