/*
 * Places a fixed set of message views on screen, each showing a character id, a message and a
 * sprite chosen by message type. Init shuffles a slot order and stores the sprites.
 * SetupFkdsViewList and ChangeFkdsViewList do nothing until Init has run, and SetDisabled turns
 * them back into no-ops. Callers cycle a shared index through the views. Positions come either
 * from a shuffled two-row grid or from random points pushed away from the last two placements.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Amazing;
using Amazing.Unity;
using Allavo.Domain.Team;
using Allavo.Domain.Chara;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Soccer;
using UnityEngine.UI;

namespace Allavo.View.SoccerLoad
{
	public class SoccerLoadFkdsController : MonoBehaviour
	{
		public int FkdsNum { get { return _fkdsViewList.Count; } }

		[SerializeField]
		private List<SoccerLoadFkdsView> _fkdsViewList;

		[SerializeField]
		private Transform _basePosL;
		[SerializeField]
		private Transform _basePosR;
		[SerializeField]
		private Transform _basePosT;
		[SerializeField]
		private Transform _basePosD;

		private int _messgaTotalCount = 0;
		private int[] _fkdsPosNoArray;
		/// <summary>
		/// This array is indexed by MessageType - 1, so message type 1 uses the first sprite and
		/// type 2 the second.
		/// </summary>
		private Sprite[] _fkdsSpriteArray = { null, null };

		private bool _isEnabled = false;

		/// <summary>
		/// Holds the last two random positions, with the oldest in slot 0; SetNoOverlapPos compares
		/// new points against both.
		/// </summary>
		private Vector2[] _rate = { Vector3.zero, Vector3.zero };
		private Vector3[] _scale = { Vector3.zero, Vector3.zero };

		public void Init(Sprite[] fkdsSpriteArray)
		{
			int fkdsNum = _fkdsViewList.Count;
			_fkdsPosNoArray = new int[fkdsNum];
			for (int i = 0; i < fkdsNum; i++)
			{
				_fkdsPosNoArray[i] = i;
			}
			Shuffle<int>( ref _fkdsPosNoArray );

			_fkdsSpriteArray = fkdsSpriteArray;

			_isEnabled = true;
		}

		private void Shuffle<T1>(ref T1[] array)
		{
			for (int i = 0; i < array.Length; i++)
			{
				T1 orgValue = array[i];
				int randIndex = UnityEngine.Random.Range( 0, array.Length );
				array[i] = array[randIndex];
				array[randIndex] = orgValue;
			}
		}

		public void SetDisabled()
		{
			_isEnabled = false;
		}


		/// <summary>
		/// Fills the view at fkdsViewIndex and advances the caller's index, wrapping to 0 after the
		/// last view. With isOrder, the position slot comes from the shuffled array; otherwise the
		/// slot is the view index itself.
		/// </summary>
		public void SetupFkdsViewList(MasterSoccerLoadTextRecord data, ref int fkdsViewIndex, bool isOrder)
		{
			if (!_isEnabled)
			{
				return;
			}
			int spriteType = (int)(data.MessageType - 1);

			int index = fkdsViewIndex;
			if (isOrder)
			{
				index = _fkdsPosNoArray[fkdsViewIndex];
			}
			Vector3 pos = GetFkdsPos(index, isOrder);
			_fkdsViewList[fkdsViewIndex].setup( data.CharaId, data.Message, _fkdsSpriteArray[spriteType], pos );

			fkdsViewIndex++;

			if (_fkdsViewList.Count <= fkdsViewIndex)
			{
				fkdsViewIndex = 0;
			}
			_messgaTotalCount++;
		}

		/// <summary>
		/// Changes the text of the first view already showing data.CharaId and reports whether one
		/// was found. If none is found, nothing changes.
		/// </summary>
		public bool ChangeFkdsViewList(MasterSoccerLoadTextRecord data)
		{
			if (!_isEnabled)
			{
				return false;
			}
			bool ret = false;

			int fkdsViewListCnt = _fkdsViewList.Count;
			for(int i = 0; i < fkdsViewListCnt; i++)
			{
				if( _fkdsViewList[i].CharaId == data.CharaId)
				{
					int spriteType = (int)(data.MessageType - 1);
					_fkdsViewList[i].ChangeText( data.Message, _fkdsSpriteArray[spriteType] );
					ret = true;
					break;
				}
			}

			return ret;
		}
		public bool IsFkdsViewList(int charaId)
		{
			bool ret = false;

			int fkdsViewListCnt = _fkdsViewList.Count;
			for(int i = 0;i < fkdsViewListCnt;i++)
			{
				if(charaId == _fkdsViewList[i].CharaId)
				{
					ret = true;
					break;
				}
			}

			return ret;
		}

		private Vector3 GetFkdsPos(int cnt, bool isOrder)
		{
			float valueX = 0f;
			float valueY = 0f;

			if (isOrder)
			{
				float WIDTH = 200f;
				float HEIGHT = 200f;

				float gap = WIDTH / 5f;

				// In grid mode, slots 0–5 form a row at y 0–30 with x = slot × 40. Later slots
				// form a second row at y 170–200, shifted right by half a gap. For example, slot 7
				// gives x = 60 before jitter; both axes are then centred by subtracting 100.
				if (cnt < 6)
				{
					valueX = (cnt) * gap;
					valueY = 0;
					valueX += UnityEngine.Random.Range( -gap * 0.25f, gap * 0.25f );
					valueY += UnityEngine.Random.Range( 0, 30f );
				}

				else
				{
					valueX = (cnt - 6) * gap + gap * 0.5f; ;
					valueY = HEIGHT;

					valueX += UnityEngine.Random.Range( -gap * 0.25f, gap * 0.25f );
					valueY -= UnityEngine.Random.Range( 0, 30f );
				}

				valueX -= WIDTH * 0.5f;
				valueY -= HEIGHT * 0.5f;
			}
			else
			{
				valueX = UnityEngine.Random.Range( -100f, 100f );
				valueY = UnityEngine.Random.Range( -100f, 100f );

				SetNoOverlapPos( ref valueX, ref valueY );
			}

			float widthRate = 0f;
			float heightRate = 0f;

			// The sign of each offset only picks which anchor transform supplies the scale. The
			// offset is then divided by 100 and made positive, so x = -40 becomes 0.4 ×
			// _basePosL.position.x, and a zero offset gives 0. z moves back by a tenth per slot.
			if (valueX < 0f)
			{
				widthRate = _basePosL.position.x;
			}
			else if (valueX > 0f)
			{
				widthRate = _basePosR.position.x;
			}

			if (valueY < 0f)
			{
				heightRate = _basePosT.position.y;
			}
			else if (valueY > 0f)
			{
				heightRate = _basePosD.position.y;
			}

			valueX *= 0.01f;
			valueY *= 0.01f;

			valueX = Mathf.Abs(valueX);
			valueY = Mathf.Abs(valueY);

			Vector3 pos = new Vector3( widthRate * valueX, heightRate * valueY, -(cnt / 10f) );

			return pos;
		}

		public void EntryScale(Vector3 scale)
		{
			_scale[1] = _scale[0];
			_scale[0] = scale;
		}


		/// <summary>
		/// For each of the two stored points, an x closer than 15 or a y closer than 7.5 is shifted
		/// by 10 or 20, depending on its sign and on which point is nearer the centre. The result
		/// then replaces the older stored point. Example: x = 50 against a stored 55 is nearer the
		/// centre and positive, so it drops to 40.
		/// </summary>
		public void SetNoOverlapPos(ref float widthRate, ref float heightRate)
		{
			float valueMinX = 15f;

			for (int i = 0; i < 2; i++)
			{
				float rateX = _rate[i].x;
				float rateY = _rate[i].y;

				if (Mathf.Abs( widthRate - rateX ) < valueMinX)
				{
					if (Mathf.Abs( widthRate ) < Mathf.Abs( rateX ))
					{
						if (widthRate < 0)
						{
							widthRate += 10f;
						}
						else if (widthRate - 10f < -100f)
						{
							widthRate += 20f;
						}
						else
						{
							widthRate -= 10f;
						}
					}
					else
					{
						if (widthRate < 0)
						{
							widthRate -= 10f;
						}
						else if (widthRate + 10f < 100f)
						{
							widthRate -= 20f;
						}
						else
						{
							widthRate += 10f;
						}
					}
				}

				if (Mathf.Abs( heightRate - rateY ) < valueMinX * 0.5f)
				{
					if (Mathf.Abs( heightRate ) < Mathf.Abs( rateY ))
					{
						if (heightRate < 0)
						{
							heightRate += 10f;
						}
						else if (heightRate - 10f < -100f)
						{
							heightRate += 20f;
						}
						else
						{
							heightRate -= 10f;
						}
					}
					else
					{
						if (heightRate + 10f < 100f)
						{
							heightRate -= 20f;
						}
						else
						{
							heightRate += 10f;
						}
					}
				}
			}

			_rate[0] = _rate[1];
			_rate[1].x = widthRate;
			_rate[1].y = heightRate;
		}

		/// <summary>
		/// Editor context-menu command that rebuilds the view list from every SoccerLoadFkdsView
		/// found on this object and its children, inactive ones included.
		/// </summary>
		[ContextMenu("Set Fkds")]
		void setCanvas()
		{
			_fkdsViewList = new List<SoccerLoadFkdsView>();

			var fkds = gameObject.GetComponentsInChildren<SoccerLoadFkdsView>(true);

			int size = fkds.Length;
			for (int i = 0; i < size; ++i)
			{
				_fkdsViewList.Add(fkds[i]);
			}
		}
	}
}
