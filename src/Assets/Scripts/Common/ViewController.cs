/*
 * Base for UI view controllers. It requires a RectTransform, caches it on first access, and offers
 * a Title that subclasses may override; the default returns empty and ignores sets.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ViewController : MonoBehaviour
{
	private RectTransform cachedRectTransform;

	public RectTransform CachedRectTransform
	{
		get
		{
			if (this.cachedRectTransform == null)
			{
				this.cachedRectTransform = this.GetComponent<RectTransform>();
			}
			return this.cachedRectTransform;
		}
	}

	public virtual string Title
	{
		get
		{
			return string.Empty;
		}

		set
		{
		}
	}
}
