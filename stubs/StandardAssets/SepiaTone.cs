// Stand-in for Unity Standard Assets image effects: SepiaTone and its base, plain components (enabled or not); no picture is made.
namespace UnityStandardAssets.ImageEffects
{
	public class ImageEffectBase : UnityEngine.MonoBehaviour { }

	public class SepiaTone : ImageEffectBase { }
}
