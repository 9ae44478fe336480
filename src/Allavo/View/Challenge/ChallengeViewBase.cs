namespace Allavo.View.Challenge
{
	/// <summary>
	/// Base for challenge views. InitView must run before any subclass reads _root.
	/// </summary>
	public class ChallengeViewBase : UnityEngine.MonoBehaviour
	{
		protected Allavo.Scene.ChallengeScene _root;
		
		/// <summary>
		/// Init the specified root.
		/// </summary>
		/// <param name="root">Root.</param>
		public virtual void InitView(Allavo.Scene.ChallengeScene root)
		{
			_root = root;
		}

		public ChallengeViewBase()
		{
		}
	}
}
