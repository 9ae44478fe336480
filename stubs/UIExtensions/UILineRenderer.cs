// Stand-in for Unity UI Extensions: UILineRenderer, a plain holder of its line (points and thickness); draws nothing.
namespace UnityEngine.UI.Extensions
{
	public class UILineRenderer : MaskableGraphic
	{
		public Vector2[] Points;
		public float LineThickness = 2f;
	}
}
