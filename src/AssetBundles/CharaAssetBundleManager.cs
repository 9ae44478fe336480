/*
 * Manager for Chara bundles, with its own static load counters.
 */
namespace AssetBundles
{
	public class CharaAssetBundleManager : AssetBundleManager<CharaAssetBundleLoadAssetOperation>
	{
	}
}
