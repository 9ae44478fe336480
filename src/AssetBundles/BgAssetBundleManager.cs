/*
 * Manager for Bg bundles, with its own static load counters.
 */
namespace AssetBundles
{
	public class BgAssetBundleManager : AssetBundleManager<BgAssetBundleLoadAssetOperation>
	{
	}
}
