/*
 * Manager for Banner bundles, with its own static load counters.
 */
namespace AssetBundles
{
	public class BannerAssetBundleManager : AssetBundleManager<BannerAssetBundleLoadAssetOperation>
	{
	}
}
