/*
 * Manager for Item bundles, with its own static load counters.
 */
namespace AssetBundles
{
	public class ItemAssetBundleManager : AssetBundleManager<ItemAssetBundleLoadAssetOperation>
	{
	}
}
