/*
 * Manager for Cg bundles, with its own static load counters.
 */
namespace AssetBundles
{
	public class CgAssetBundleManager : AssetBundleManager<CgAssetBundleLoadAssetOperation>
	{
	}
}
