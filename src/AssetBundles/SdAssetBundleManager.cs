/*
 * Manager for Sd bundles, with its own static load counters.
 */
namespace AssetBundles
{
	public class SdAssetBundleManager : AssetBundleManager<SdAssetBundleLoadAssetOperation>
	{
	}
}
