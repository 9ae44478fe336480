
namespace Allavo.View.AllavoMap
{
	/// <summary>
	/// キズナマップ（キャラ・衣装・イベント）の基底View
	/// </summary>
	public abstract class AllavoMapBaseView : ViewMonoBehaviour
	{
		/// <summary>ノードが押された時の処理</summary>
		/// <param name="depth">ノードのDepth</param>
		/// <param name="height">ノードのHeight</param>
		public abstract void OnClickNode(int depth, int height);
	}
}
