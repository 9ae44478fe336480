// Stand-in for the unity-webview plugin's WebViewObject (a native in-app browser): it fetches the page it is told to load.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	private WWW _page;

	public void LoadURL(string url)
	{
		_page?.Dispose();
		_page = new WWW(url);
	}
}
