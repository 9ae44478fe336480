using System.Collections.Generic;
using UnityEngine;

namespace Allavo.View.SdCharaRoom
{
	/// <summary>
	/// 練習所でのSDキャラ操作（部屋の部品は無く、グラウンドへの移動と整列がある）
	/// </summary>
	public partial class SdCharaController
	{
		/// <summary>グラウンド領域のコライダーのレイヤー名</summary>
		private const string PRACTICE_GROUND_LAYER = "PracticeGround";
		/// <summary>差し入れを持たせるテクスチャの番号</summary>
		private const int LITTLE_PRESENT_ITEM_TABLE = 1;
		/// <summary>差し入れを受け取るアニメーション</summary>
		private const int LITTLE_PRESENT_ANIMATION = 92;
		/// <summary>練習所の部室側でキャラが現れる領域（ワールド座標、足元）</summary>
		private static readonly Rect PRACTICE_POP_UP_AREA = new Rect(-4.6f, -3.2f, 4.2f, 1.8f);

		private List<Vector3> _alignmentPosList;

		public SdCharaController(int charaMaxNum)
		{
			_charaViewNum = 0;
			_charaViewList = new List<SdCharaView>();
			SdCharaAISituationManager.EntryController(this);
			_charaMaxNum = charaMaxNum;
		}

		private Vector3 GetPracticePopUpPos()
		{
			// The float overload includes both ends, so x falls in [-4.6, -0.4] and y in [-3.2,
			// -1.4].
			return new Vector3(
				Random.Range(PRACTICE_POP_UP_AREA.xMin, PRACTICE_POP_UP_AREA.xMax),
				Random.Range(PRACTICE_POP_UP_AREA.yMin, PRACTICE_POP_UP_AREA.yMax),
				0f);
		}

		/// <summary>
		/// タッチしたキャラを持ち上げて動かす
		/// </summary>
		public void MoveTouchSdChara(Vector2 touchPos)
		{
			// With no character held yet, the reserved index is promoted and its approach
			// cancelled once; later moves skip this.
			if (_touchCharaIndex == -1)
			{
				if (_touchCharaIndexReserve == -1)
				{
					return;
				}
				_touchCharaIndex = _touchCharaIndexReserve;
				_charaViewList[_touchCharaIndex].CancelApproach();
			}
			SdCharaView view = _charaViewList[_touchCharaIndex];
			Vector3 pos = view.transform.position;
			pos.x = touchPos.x;
			pos.y = touchPos.y;
			view.transform.position = pos;
			// 離すまで着地の姿勢で止めておく
			view.EndPickupChara(false);
		}

		private bool IsInGroundArea(SdCharaView view)
		{
			// Tests the pivot, not the transform position, against the ground layer.
			return Physics2D.OverlapPoint(view.GetPivotPos(), 1 << LayerMask.NameToLayer(PRACTICE_GROUND_LAYER)) != null;
		}

		public int GetCharaNumInGroundArea()
		{
			int num = 0;
			for (int i = this._charaViewNum, cntr = 0; cntr < i; cntr++)
			{
				SdCharaView view = this._charaViewList[cntr];
				if (view.CharaId > 0 && !view.IsHide() && IsInGroundArea(view))
				{
					num++;
				}
			}
			return num;
		}

		/// <summary>
		/// グラウンドにいるキャラ. 誰もいなければnull, 配列は練習人数分以上（空きはnull）
		/// </summary>
		/// <param name="isSort">左から順に並べる</param>
		public SdCharaView[] GetCharaViewArrayInGroundArea(bool isSort = false)
		{
			var list = new List<SdCharaView>();
			for (int i = this._charaViewNum, cntr = 0; cntr < i; cntr++)
			{
				SdCharaView view = this._charaViewList[cntr];
				if (view.CharaId > 0 && !view.IsHide() && IsInGroundArea(view))
				{
					list.Add(view);
				}
			}
			if (list.Count == 0)
			{
				return null;
			}
			if (isSort)
			{
				list.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
			}
			// Padded to at least PRACTICE_MAX_MEMBER entries. With 2 characters found and a
			// maximum of 5, the last 3 entries are null.
			var array = new SdCharaView[Mathf.Max(Core.Define.PRACTICE_MAX_MEMBER, list.Count)];
			list.CopyTo(array);
			return array;
		}

		/// <summary>
		/// 空きが無いときに新しいビューでキャラを登場させる
		/// </summary>
		public void ChangeMemberCreateEntry(SdCharaView sdCharaView, Texture2D sdTexture, int charaId, MonoBehaviour belong)
		{
			// The maximum grows before Entry runs, and the first view's Root is reused, so the
			// list must already hold a view.
			this._charaMaxNum++;
			Entry(sdCharaView, this._charaViewList[0].Root, sdTexture, sdCharaView.transform.parent, charaId, belong);
		}

		/// <summary>
		/// 整列位置を今いるキャラの人数で決める
		/// </summary>
		public void SetupAlignmentPos()
		{
			_alignmentPosList = new List<Vector3>();
			int num = 0;
			for (int i = this._charaViewNum, cntr = 0; cntr < i; cntr++)
			{
				// Hidden characters still get a slot; only CharaId decides.
				if (this._charaViewList[cntr].CharaId > 0)
				{
					num++;
				}
			}
			// Max avoids dividing by zero when nobody is present. For 3 characters the width 4.2
			// gives slots of 1.4, centred at x -3.9, -2.5 and -1.1.
			float space = PRACTICE_POP_UP_AREA.width / Mathf.Max(num, 1);
			for (int i = 0; i < num; i++)
			{
				_alignmentPosList.Add(new Vector3(PRACTICE_POP_UP_AREA.xMin + space * (i + 0.5f), PRACTICE_POP_UP_AREA.center.y + CORRECTION_TO_FEET_Y, 0f));
			}
		}

		/// <summary>
		/// 整列（パレード）. キャラが順に並び位置へ飛び移る
		/// </summary>
		public void MoveAlignment()
		{
			// Positions are built only once. A later change in member count keeps the old slots
			// until SetupAlignmentPos runs again.
			if (_alignmentPosList == null)
			{
				SetupAlignmentPos();
			}
			int posIndex = 0;
			// Stops when slots run out, leaving extra characters where they stand.
			for (int i = this._charaViewNum, cntr = 0; cntr < i && posIndex < _alignmentPosList.Count; cntr++)
			{
				SdCharaView view = this._charaViewList[cntr];
				if (view.CharaId <= 0)
				{
					continue;
				}
				view.CancelApproach();
				view.transform.position = _alignmentPosList[posIndex++];
				view.EndPickupChara(false);
			}
		}
	
		/// <summary>
		/// 差し入れの相手. 個数を選ぶ間はポップアップに出ているので部屋からは隠す
		/// </summary>
		public void littlePresentTarget(int index)
		{
			this._charaViewList[index].SetHideForce(true);
		}

		/// <summary>
		/// 差し入れをやめた. 部屋に戻す
		/// </summary>
		public void littlePresentTargetCancel(int index)
		{
			this._charaViewList[index].SetHideForce(false);
		}

		/// <summary>
		/// 差し入れを受け取る. 部屋に戻ってアイテムを手に喜ぶ
		/// </summary>
		public void littlePresent(int index, Texture2D itemTexture)
		{
			SdCharaView view = this._charaViewList[index];
			view.SetHideForce(false);
			view.Root.TextureChangeTableMaterial(LITTLE_PRESENT_ITEM_TABLE, itemTexture);
			view.Root.AnimationPlay(LITTLE_PRESENT_ANIMATION, 1, -1, 0.0f, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, int.MinValue, string.Empty, int.MaxValue);
		}

		/// <summary>
		/// ふたりへの差し入れ
		/// </summary>
		public void littlePresent2(int index1, int index2, Texture2D itemTexture)
		{
			// Both get the same texture. Passing one index twice plays the reaction twice on that
			// character.
			littlePresent(index1, itemTexture);
			littlePresent(index2, itemTexture);
		}
	}
}
