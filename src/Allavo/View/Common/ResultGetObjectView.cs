/*
 * Fills one row of an acquired-rewards list. The name and amount come from a RewardObject built
 * from type, id and count, and the icon loads in a coroutine on the host passed to Initialize.
 * Each public setter picks a reward type constant and one of two Set overloads: the int form shows
 * before and after counts, while the null string form hides the change area for items sent to the
 * post. Initialize must come before any setter. Cleanup stops a running icon load and clears the
 * sprite so the row can be reused.
 */
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Common
{
	/// <summary>
	/// 獲得したもの1件 (アイコン・名前・獲得数と、獲得前→獲得後の所持数)
	/// </summary>
	public class ResultGetObjectView : MonoBehaviour
	{
		[SerializeField]
		private Image _iconImage;
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _numText;

		// 獲得前→獲得後 (ポストに送られたときは出さない)
		[SerializeField]
		private GameObject _changeObject;
		[SerializeField]
		private Text _beforeText;
		[SerializeField]
		private Text _afterText;

		private MonoBehaviour _belong;

		/// <summary>
		/// Holds only the most recent icon load, which Cleanup stops.
		/// </summary>
		private Coroutine _loadCoroutine;

		public void Initialize(MonoBehaviour belong)
		{
			_belong = belong;
		}

		public void Cleanup()
		{
			// The handle is null before any setter and after Cleanup, so calling Cleanup
			// repeatedly does nothing more.
			if (_loadCoroutine != null)
			{
				_belong.StopCoroutine(_loadCoroutine);
				_loadCoroutine = null;
			}
			_iconImage.sprite = null;
		}

		public void SetSStarData(int before, int after, int num) { Set(RewardObjectResponse.OBJECT_TYPE_SSTAR, 0, num, before, after); }
		public void SetMPData(int before, int after, int num) { Set(RewardObjectResponse.OBJECT_TYPE_MP, 0, num, before, after); }
		public void SetItemData(int id, int before, int after, int num) { Set(RewardObjectResponse.OBJECT_TYPE_ITEM, id, num, before, after); }
		public void SetRecoveryItemData(int id, int before, int after, int num) { Set(RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM, id, num, before, after); }
		public void SetKeyItemData(int id, int before, int after, int num) { Set(RewardObjectResponse.OBJECT_TYPE_KEY_ITEM, id, num, before, after); }
		public void SetExchangePointData(int before, int after, int num) { Set(RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT, 0, num, before, after); }
		public void SetRoomItemData(int id, int before, int after, int num) { Set(RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM, id, num, before, after); }

		// 衣装はレベル、スキルは重複数の変化 (初めて手に入れたときは獲得前が無い)
		public void SetCostumeData(Domain.Chara.Costume before, Domain.Chara.Costume after, int num)
		{
			// The string overload writes the after text and shows the change area, and the before
			// text is filled next. For example, Lv2 before and Lv3 after shows Lv2 and Lv3. The
			// after value must not be null, because its id and level are read.
			Set(RewardObjectResponse.OBJECT_TYPE_COSTUME, after.CostumeId, num, "Lv" + after.Lv);
			_beforeText.text = before == null ? "NEW" : "Lv" + before.Lv;
		}

		public void SetSkillData(Domain.Chara.Skill before, Domain.Chara.Skill after, int num)
		{
			// Follows the same pattern with duplicate counts; for example, 1 before and 2 after
			// shows 1 and 2.
			Set(RewardObjectResponse.OBJECT_TYPE_SKILL, after.SkillId, num, after.DuplicateCount.ToString());
			_beforeText.text = before == null ? "NEW" : before.DuplicateCount.ToString();
		}

		/// <summary>
		/// The post variants pass null, which hides the change area and leaves the before text
		/// untouched.
		/// </summary>
		public void SetPostSStarData(int num) { Set(RewardObjectResponse.OBJECT_TYPE_SSTAR, 0, num, null); }
		public void SetPostMPData(int num) { Set(RewardObjectResponse.OBJECT_TYPE_MP, 0, num, null); }
		public void SetPostCostumeData(int id, int num) { Set(RewardObjectResponse.OBJECT_TYPE_COSTUME, id, num, null); }
		public void SetPostSkillData(int id, int num) { Set(RewardObjectResponse.OBJECT_TYPE_SKILL, id, num, null); }
		public void SetPostItemData(int id, int num) { Set(RewardObjectResponse.OBJECT_TYPE_ITEM, id, num, null); }
		public void SetPostKeyItemData(int id, int num) { Set(RewardObjectResponse.OBJECT_TYPE_KEY_ITEM, id, num, null); }
		public void SetPostExchangePointData(int num) { Set(RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT, 0, num, null); }
		public void SetPostRoomItemData(int id, int num) { Set(RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM, id, num, null); }

		private void Set(int objectType, int objectId, int num, int before, int after)
		{
			// Before 120, after 150 and num 30 puts 150 in the after text and 120 in the before
			// text; num itself is formatted by RewardObject.
			Set(objectType, objectId, num, after.ToString());
			_beforeText.text = before.ToString();
		}

		// after が null なら獲得前後を出さない
		private void Set(int objectType, int objectId, int num, string after)
		{
			RewardObject reward = new RewardObject(objectType, objectId, num);
			_nameText.text = reward.GetObjectName();
			_numText.text = reward.GetObjectNum();
			_changeObject.SetActive(after != null);
			_afterText.text = after;
			// The icon arrives through the callback. The coroutine handle is kept so Cleanup can
			// stop the load before the row is reused.
			_loadCoroutine = _belong.StartCoroutine(reward.LoadAsset(sprite => _iconImage.sprite = sprite));
		}
	}
}
