/*
 * Manager for Adv bundles; as a distinct closed generic type it keeps its own static load
 * counters.
 */
namespace AssetBundles
{
	public class AdvAssetBundleManager : AssetBundleManager<AdvAssetBundleLoadAssetOperation>
	{
	}
}
