/*
 * Represents one reward as a type, an id and a count, and turns it into what the UI shows: an icon
 * sprite, a type label, a name, a description and a formatted quantity. Every constructor except
 * the parameterless one funnels into SetObject. Raw ints, another reward, a server
 * RewardObjectResponse or a "type,id,num" string can all supply the values. Each instance getter
 * hands its fields to a static switch on the type, which reads names and texts from the
 * MasterDataManager singleton tables. Callers holding only raw numbers can use those statics
 * directly. IsUpperLimit and isBookOn instead read the player's current holdings from GlobalData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Amazing;
using Allavo.Infrastructure.WebAPI.Core;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Emblem;

namespace Allavo.Domain.Core
{
	public class RewardObject
	{
		/// <summary>
		/// Zero is the objectType left by the parameterless constructor and by a reward string that
		/// does not split into exactly three parts.
		/// </summary>
		public const int OBJECT_TYPE_INVALID = 0;
		/// <summary>
		/// These aliases carry the same values as the RewardObjectResponse constants, so comparing
		/// objectType against either set gives the same result.
		/// </summary>
		public const int OBJECT_TYPE_ITEM = RewardObjectResponse.OBJECT_TYPE_ITEM;
		public const int OBJECT_TYPE_COSTUME = RewardObjectResponse.OBJECT_TYPE_COSTUME;
		public const int OBJECT_TYPE_SKILL = RewardObjectResponse.OBJECT_TYPE_SKILL;
		public const int OBJECT_TYPE_ROOMITEM = RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM;
		public const int OBJECT_TYPE_RENSAI_LETTER = RewardObjectResponse.OBJECT_TYPE_KEY_ITEM;	// 連載レター（図鑑のカテゴリ）

		// 表示しない報酬の種別
		public enum RewardObjectType
		{
			Flag = 13,	// フラグ報酬
		}

		/// <summary>
		/// Changed only through SetObject, and matched against the RewardObjectResponse type
		/// constants by every switch in this class.
		/// </summary>
		public int objectType { get; private set; }
		public int objectId { get; private set; }
		public int objectNum { get; private set; }

		/// <summary>
		/// Each icon sprite below is loaded from Resources on first access and then cached per
		/// instance. Resources.Load returns null for a missing path, and the null check then
		/// retries the load on the next access.
		/// </summary>
		private Sprite _sstarSprite;
		public Sprite SStarSprite{
			get {
				if (_sstarSprite == null) {
					_sstarSprite = Resources.Load<Sprite> ("Textures/icon_sstar");
				}
				return _sstarSprite;
			}
		}

		private Sprite _mpSprite;
		public Sprite MpSprite{
			get {
				if (_mpSprite == null) {
					_mpSprite = Resources.Load<Sprite> ("Textures/icon_mp");
				}
				return _mpSprite;
			}
		}

		private Sprite _fieldSkillSprite;
		public Sprite FieldSkillSprite{
			get {
				if (_fieldSkillSprite == null) {
					_fieldSkillSprite = Resources.Load<Sprite> ("Textures/UI/Common/ui_common_icon_fieldskill");
				}
				return _fieldSkillSprite;
			}
		}
		
		private Sprite _benchSkillSprite;
		public Sprite BenchSkillSprite{
			get {
				if (_benchSkillSprite == null) {
					_benchSkillSprite = Resources.Load<Sprite> ("Textures/UI/Common/ui_common_icon_benchskill");
				}
				return _benchSkillSprite;
			}
		}

		private Sprite _exchangePointSprite;
		public Sprite ExchangePointSprite{
			get {
				if (_exchangePointSprite == null) {
					_exchangePointSprite = Resources.Load<Sprite> ("Textures/UI/Common/ui_common_point");
				}
				return _exchangePointSprite;
			}
		}
		
		/// <summary>
		/// Leaves type, id and count at 0.
		/// </summary>
		public RewardObject(){
		}

		public RewardObject(int objectType, int objectId, int objectNum){
			SetObject (objectType, objectId, objectNum);
		}
		
		/// <summary>
		/// Copies the three int values, so a later SetObject on either instance does not affect the
		/// other.
		/// </summary>
		public RewardObject(RewardObject rewardObject){
			SetObject (rewardObject.objectType, rewardObject.objectId, rewardObject.objectNum);
		}

		public RewardObject(RewardObjectResponse response){
			SetObject (response.objectType, response.objectId, response.objectNum);
		}

		/// <summary>
		/// Expects three comma-separated integers in type,id,num order, such as "1,205,3". Any
		/// other number of parts returns early with all three left at 0. A part that is not an
		/// integer makes int.Parse throw a FormatException.
		/// </summary>
		public RewardObject(string reward){
			var v = reward.Split(',');
			if (v.Length != 3) {
				return;
			}
			SetObject (int.Parse (v [0]), int.Parse (v [1]), int.Parse (v [2]));
		}

		/// <summary>
		/// Does no validation, so any type, id or count is accepted and can overwrite an existing
		/// reward.
		/// </summary>
		public void SetObject(int objectType, int objectId, int objectNum){
			this.objectType = objectType;
			this.objectId = objectId;
			this.objectNum = objectNum;
		}

		/// <summary>
		/// Coroutine that delivers this reward's icon through callback. S-star, MP, exchange point
		/// and skill invoke callback at once with a cached sprite. Item, EMP, recovery, key and
		/// room items yield the ItemAssetManager coroutine, so this one resumes only after that
		/// finishes. Chara and costume hand callback to GameAssetManager. A type with no case, and
		/// a skill that is neither a field nor a bench skill, never invoke callback. CheckGK only
		/// chooses which costume loader is called.
		/// </summary>
		public IEnumerator LoadAsset(Action<Sprite> callback, bool CheckGK = false){
			switch (objectType) {
			case RewardObjectResponse.OBJECT_TYPE_SSTAR :
				callback.Invoke(SStarSprite);
				break;
			case RewardObjectResponse.OBJECT_TYPE_CHARA :
				GameAssetManager.Instance.LoadCharaIconImage(objectId, callback);
				break;
			case RewardObjectResponse.OBJECT_TYPE_SKILL :
				// The skill icon depends on the master record's IsFieldSkill and IsBenchSkill
				// flags, not on the id itself; the field flag is checked first.
				MasterSkillRecord masterSkill = Singleton<MasterDataManager> .Instance.MasterSkill.Find(objectId);
				if (masterSkill.IsFieldSkill) {
					callback.Invoke(FieldSkillSprite);
				} else if (masterSkill.IsBenchSkill){
					callback.Invoke(BenchSkillSprite);
				}
				break;
			case RewardObjectResponse.OBJECT_TYPE_COSTUME :
				MasterCostumeRecord masterCostume = Singleton<MasterDataManager> .Instance.MasterCostume.Find(objectId);
				if (CheckGK) {
					GameAssetManager.Instance.LoadCharaCostumeImageCheckGK (masterCostume.charaId, masterCostume.month, masterCostume.no, callback);
				} else {
					GameAssetManager.Instance.LoadCharaCostumeImage (masterCostume.charaId, masterCostume.month, masterCostume.no, callback);
				}
				break;
			case RewardObjectResponse.OBJECT_TYPE_ITEM :
				yield return ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.Item, objectId, callback);
				break;
			case RewardObjectResponse.OBJECT_TYPE_MP :
				callback.Invoke(MpSprite);
				break;
			case RewardObjectResponse.OBJECT_TYPE_EMP :
				yield return ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.EMP, objectId, callback);
				break;
			case RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM :
				yield return ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.RecoveryItem, objectId, callback);
				break;
			case RewardObjectResponse.OBJECT_TYPE_KEY_ITEM :
				yield return ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.KeyItem, objectId, callback);
				break;
			case RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT :
				callback.Invoke(ExchangePointSprite);
				break;
			case RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM :
				yield return ItemAssetManager.Instance.LoadAsset(ItemAssetManager.ItemCategory.RoomItem, objectId, callback);
				break;
			}
			// Every path ends with this extra frame wait, so the coroutine never finishes on its
			// first step.
			yield return 0;
		}
		
		/// <summary>
		/// The instance getters only pass this reward's fields to the static helpers of the same
		/// name below.
		/// </summary>
		public string GetObjectTypeName(){
			return getObjectTypeName (this.objectType);
		}
		
		public string GetObjectName(){
			return getObjectName (this.objectType, this.objectId);
		}
		
		public string GetObjectText(){
			return getObjectText (this.objectType, this.objectId);
		}
		
		public string GetObjectNum(){
			return getObjectNum (this.objectType, this.objectId, this.objectNum);
		}
		
		/// <summary>
		/// The default -1 leaves the S-star text without a paid or free marker.
		/// </summary>
		public string GetObjectNameText(int isPaySStarBuy = -1){
			return getObjectNameText (this.objectType, this.objectId, this.objectNum, isPaySStarBuy);
		}

		/// <summary>
		/// Returns true only when the current holding plus plusNum is strictly greater than the cap
		/// for this type, so landing exactly on the cap is allowed. With MP at 999999990, plusNum 9
		/// gives 999999999, equal to MP_MAX, so the result is false; plusNum 10 gives 1000000000,
		/// so it is true. An item the player does not hold counts as 0.
		/// </summary>
		public bool IsUpperLimit(int plusNum = 0){
			var nowNum = 0;
			// -1 means no cap. It stays -1 for chara, costume, skill, EMP and any unlisted type,
			// and those always return false.
			var MAX_NUM = -1;

			switch (objectType) {
			case RewardObjectResponse.OBJECT_TYPE_SSTAR:
				nowNum = GlobalData.Instance.SStar.GetBalance();
				MAX_NUM = SStar.SSTAR_MAX;
				break;
			case RewardObjectResponse.OBJECT_TYPE_ITEM:
				var item = GlobalData.Instance.ItemList.GetItem(objectId);
				if (item != null) {
					nowNum = item.ItemNum;
				}
				MAX_NUM = Allavo.Domain.Item.Item.MAX_NUM;
				break;
			case RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM:
				var recoveryItem = GlobalData.Instance.RecoveryItemList.GetItem(objectId);
				if (recoveryItem != null) {
					nowNum = recoveryItem.ItemNum;
				}
				MAX_NUM = Allavo.Domain.Item.RecoveryItem.MAX_NUM;
				break;
			case RewardObjectResponse.OBJECT_TYPE_KEY_ITEM:
				var keyItem = GlobalData.Instance.KeyItemList.GetItem(objectId);
				if (keyItem != null) {
					nowNum = keyItem.ItemNum;
				}
				MAX_NUM = Allavo.Domain.Item.RecoveryItem.MAX_NUM;
				break;
			case RewardObjectResponse.OBJECT_TYPE_MP:
				nowNum = GlobalData.Instance.User.MP;
				MAX_NUM = User.MP_MAX;
				break;
			case RewardObjectResponse.OBJECT_TYPE_EMP:
				nowNum = 0;
				var eventMapPoint = GlobalData.Instance.EventMapPoint;
				// Only the event map point whose EventId equals objectId contributes its EMP. A
				// missing or different event leaves the count at 0.
				if (eventMapPoint != null && eventMapPoint.EventId == objectId) {
					nowNum = eventMapPoint.EMP;
				}
				break;
			case RewardObjectResponse.OBJECT_TYPE_CHARA:
			case RewardObjectResponse.OBJECT_TYPE_COSTUME:
			case RewardObjectResponse.OBJECT_TYPE_SKILL:
				break;
			case RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT:
				nowNum = GlobalData.Instance.ExchangePoint.Point;
				MAX_NUM = Allavo.Domain.Exchange.ExchangePoint.EXCHANGE_POINT_MAX;
				break;
			case RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM:
				var roomItem = GlobalData.Instance.RoomItemList.GetRoomItem(objectId);
				if (roomItem != null) {
					nowNum = roomItem.RoomItemNum;
				}
				MAX_NUM = Allavo.Domain.Room.RoomItem.MAX_NUM;
				break;
			}
			
			if (MAX_NUM == -1) {
				return false;
			}
			// plusNum is added only after the no-cap check, so types without a cap ignore it
			// entirely.
			nowNum += plusNum;
			
			if (MAX_NUM >= nowNum) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// The Is checks compare objectType only and ignore the id and count.
		/// </summary>
		public bool IsItem(){
			return objectType == RewardObjectResponse.OBJECT_TYPE_ITEM;
		}

		public bool IsRoomItem(){
			return objectType == RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM;
		}

		public bool IsCostume(){
			return objectType == RewardObjectResponse.OBJECT_TYPE_COSTUME;
		}

		public bool IsSkill(){
			return objectType == RewardObjectResponse.OBJECT_TYPE_SKILL;
		}
		
		/// <summary>
		/// Maps a type to its fixed Japanese label. A type without a case returns string.Empty.
		/// </summary>
		public static string getObjectTypeName(int objectType){
			string objectTypeName = string.Empty;
			switch (objectType) {
			case RewardObjectResponse.OBJECT_TYPE_SSTAR :
				objectTypeName = "Sスター";
				break;
			case RewardObjectResponse.OBJECT_TYPE_COSTUME :
				objectTypeName = "衣装";
				break;
			case RewardObjectResponse.OBJECT_TYPE_MP :
				objectTypeName = "MP";
				break;
			case RewardObjectResponse.OBJECT_TYPE_EMP :
				objectTypeName = "EMP";
				break;
			case RewardObjectResponse.OBJECT_TYPE_ITEM :
				objectTypeName = "差し入れ";
				break;
			case RewardObjectResponse.OBJECT_TYPE_CHARA :
				objectTypeName = "部員";
				break;
			case RewardObjectResponse.OBJECT_TYPE_SKILL :
				objectTypeName = "スキル";
				break;
			case RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM :
				objectTypeName = "回復アイテム";
				break;
			case RewardObjectResponse.OBJECT_TYPE_KEY_ITEM :
				objectTypeName = "鍵";
				break;
			case RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT :
				objectTypeName = "交換P";
				break;
			case RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM :
				objectTypeName = "部屋アイテム";
				break;
			}
			
			return objectTypeName;
		}
		
		/// <summary>
		/// For S-star, MP, EMP and exchange points the name is a literal. Every other handled type
		/// looks up objectId in its own MasterDataManager table and returns that record's name. An
		/// unlisted type returns string.Empty.
		/// </summary>
		public static string getObjectName(int objectType, int objectId){
			string objectName = string.Empty;
			switch (objectType) {
			case RewardObjectResponse.OBJECT_TYPE_SSTAR :
				objectName = string.Format("{0}", "Sスター");
				break;
			case RewardObjectResponse.OBJECT_TYPE_COSTUME :
				MasterCostumeRecord masterCostume = Singleton<MasterDataManager> .Instance.MasterCostume.Find(objectId);
				objectName = string.Format("{0}", masterCostume.name);
				break;
			case RewardObjectResponse.OBJECT_TYPE_MP :
				objectName = string.Format("{0}", "MP");
				break;
			case RewardObjectResponse.OBJECT_TYPE_EMP :
				objectName = string.Format("{0}", "EMP");
				break;
			case RewardObjectResponse.OBJECT_TYPE_ITEM :
				MasterItemRecord item = Singleton<MasterDataManager> .Instance.MasterItem.Find(objectId);
				objectName = string.Format("{0}", item.name);
				break;
			case RewardObjectResponse.OBJECT_TYPE_CHARA :
				MasterCharaRecord masterChara = Singleton<MasterDataManager> .Instance.MasterChara.Find(objectId);
				objectName = string.Format("{0}", masterChara.Name);
				break;
			case RewardObjectResponse.OBJECT_TYPE_SKILL:
				MasterSkillRecord masterSkill = Singleton<MasterDataManager> .Instance.MasterSkill.Find(objectId);
				objectName = string.Format("{0}", masterSkill.Name);
				break;
			case RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM:
				MasterRecoveryItemRecord recoveryItem= Singleton<MasterDataManager> .Instance.MasterRecoveryItem.Find(objectId);
				objectName = string.Format("{0}", recoveryItem.name);
				break;
			case RewardObjectResponse.OBJECT_TYPE_KEY_ITEM:
				MasterKeyItemRecord keyItem= Singleton<MasterDataManager> .Instance.MasterKeyItem.Find(objectId);
				objectName = string.Format("{0}", keyItem.name);
				break;
			case RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT :
				objectName = string.Format("{0}", "交換P");
				break;
			case RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM :
				MasterRoomItemRecord roomItem = Singleton<MasterDataManager> .Instance.MasterRoomItem.Find(objectId);
				objectName = string.Format("{0}", roomItem.Name);
				break;
			}

			return objectName;
		}
		
		/// <summary>
		/// For a costume, the text comes from the technique record found through the costume's
		/// wazaId. It is formatted as the technique name, a newline, then its Description run
		/// through TextReplacer.WazaDescriotion with its Rate. A skill's Description is likewise
		/// run through TextReplacer.SkillDescription with its Value. Characters and unlisted types
		/// return string.Empty.
		/// </summary>
		public static string getObjectText(int objectType, int objectId){
			string description = string.Empty;
			switch (objectType) {
			case RewardObjectResponse.OBJECT_TYPE_SSTAR :
				description = string.Format("{0}", "七色の尾を持つ星。ガチャやCPの回復で使用する");
				break;
			case RewardObjectResponse.OBJECT_TYPE_COSTUME :
				MasterCostumeRecord masterCostume = Singleton<MasterDataManager> .Instance.MasterCostume.Find(objectId);
				MasterWazaRecord masterWaza = Singleton<MasterDataManager> .Instance.MasterWaza.Find(masterCostume.wazaId);
				string wazaDescription = TextReplacer.WazaDescriotion(masterWaza.Description, masterWaza.Rate);
				description = string.Format("{0}\n{1}", masterWaza.Name, wazaDescription);
				break;
			case RewardObjectResponse.OBJECT_TYPE_MP :
				description = string.Format("{0}", "キズナマップを開放する為に必要なポイント。試合を行うと手に入る");
				break;
			case RewardObjectResponse.OBJECT_TYPE_EMP :
				description = string.Format("{0}", "イベントマップを開放する為に必要なポイント。イベント試合を行うと手に入る");
				break;
			case RewardObjectResponse.OBJECT_TYPE_ITEM :
				MasterItemRecord item = Singleton<MasterDataManager> .Instance.MasterItem.Find(objectId);
				description = string.Format("{0}", item.description);
				break;
			case RewardObjectResponse.OBJECT_TYPE_SKILL:
				MasterSkillRecord masterSkill = Singleton<MasterDataManager> .Instance.MasterSkill.Find(objectId);
				description = string.Format("{0}", TextReplacer.SkillDescription(masterSkill.Description, masterSkill.Value));
				break;
			case RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM:
				MasterRecoveryItemRecord recoveryItem= Singleton<MasterDataManager> .Instance.MasterRecoveryItem.Find(objectId);
				description = string.Format("{0}", recoveryItem.description);
				break;
			case RewardObjectResponse.OBJECT_TYPE_KEY_ITEM:
				MasterKeyItemRecord keyItem= Singleton<MasterDataManager> .Instance.MasterKeyItem.Find(objectId);
				description = string.Format("{0}", keyItem.description);
				break;
			case RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT :
				description = string.Format("{0}", "交換所で必要なポイント。EMPから変換することで手に入る");
				break;
			case RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM :
				MasterRoomItemRecord roomItem = Singleton<MasterDataManager> .Instance.MasterRoomItem.Find(objectId);
				description = string.Format("{0}", roomItem.Description);
				break;
			}

			return description;
		}
		
		/// <summary>
		/// Formats only the count plus a unit. The format "#,0" groups thousands with the current
		/// culture's separator and prints 0 for zero. For example, 1500 S-stars becomes "1,500個"
		/// under a culture that groups with commas. Costumes, characters and unlisted types return
		/// string.Empty.
		/// </summary>
		public static string getObjectNum(int objectType, int objectId, int objectNum){
			string objectStr = string.Empty;
			switch (objectType) {
			case RewardObjectResponse.OBJECT_TYPE_SSTAR :
				objectStr = string.Format("{0:#,0}{1}", objectNum, "個");
				break;
			case RewardObjectResponse.OBJECT_TYPE_COSTUME :
				objectStr = string.Empty;
				break;
			case RewardObjectResponse.OBJECT_TYPE_MP :
				objectStr = string.Format("{0:#,0}{1}", objectNum, "Pt");
				break;
			case RewardObjectResponse.OBJECT_TYPE_EMP :
				objectStr = string.Format("{0:#,0}{1}", objectNum, "Pt");
				break;
			case RewardObjectResponse.OBJECT_TYPE_ITEM :
			case RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM :
			case RewardObjectResponse.OBJECT_TYPE_KEY_ITEM :
				objectStr = string.Format("{0:#,0}{1}", objectNum, "個");
				break;
			case RewardObjectResponse.OBJECT_TYPE_SKILL:
				objectStr = string.Format("{0:#,0}{1}", objectNum, "個");
				break;
			case RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT :
				objectStr = string.Format("{0:#,0}{1}", objectNum, "交換P");
				break;
			case RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM :
				objectStr = string.Format("{0:#,0}{1}", objectNum, "個");
				break;
			}
			
			return objectStr;
		}
		
		/// <summary>
		/// Joins name and count into one label. For example, 3000 S-stars with isPaySStarBuy 1
		/// gives "Sスター(有償) 3,000個". isPaySStarBuy 0 adds the free marker and 1 the paid marker. Any
		/// other value, including the default -1, adds nothing, and the flag affects S-stars only.
		/// Costumes show the name alone, and exchange points show only the count with its unit.
		/// Characters and unlisted types return string.Empty.
		/// </summary>
		public static string getObjectNameText(int objectType, int objectId, int objectNum, int isPaySStarBuy = -1){
			string objectStr = string.Empty;
			switch (objectType) {
			case RewardObjectResponse.OBJECT_TYPE_SSTAR :
				var isPayStr = string.Empty;
				if (isPaySStarBuy == 0) {
					isPayStr = "(無償)";
				} else if (isPaySStarBuy == 1) {
					isPayStr = "(有償)";
				}
				objectStr = string.Format("{0}{1} {2:#,0}{3}", "Sスター", isPayStr, objectNum, "個");
				break;
			case RewardObjectResponse.OBJECT_TYPE_COSTUME :
				MasterCostumeRecord masterCostume = Singleton<MasterDataManager> .Instance.MasterCostume.Find(objectId);
				objectStr = string.Format("{0}", masterCostume.name);
				break;
			case RewardObjectResponse.OBJECT_TYPE_MP :
				objectStr = string.Format("{0} {1:#,0}{2}", "MP", objectNum, "Pt");
				break;
			case RewardObjectResponse.OBJECT_TYPE_EMP :
				objectStr = string.Format("{0} {1:#,0}{2}", "EMP", objectNum, "Pt");
				break;
			case RewardObjectResponse.OBJECT_TYPE_ITEM :
				MasterItemRecord item = Singleton<MasterDataManager> .Instance.MasterItem.Find(objectId);
				objectStr = string.Format("{0} {1:#,0}{2}", item.name, objectNum, "個");
				break;
			case RewardObjectResponse.OBJECT_TYPE_SKILL:
				MasterSkillRecord masterSkill = Singleton<MasterDataManager> .Instance.MasterSkill.Find(objectId);
				objectStr = string.Format("{0} {1:#,0}{2}", masterSkill.Name, objectNum, "個");
				break;
			case RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM :
				MasterRecoveryItemRecord recoveryItem= Singleton<MasterDataManager> .Instance.MasterRecoveryItem.Find(objectId);
				objectStr = string.Format("{0} {1:#,0}{2}", recoveryItem.name, objectNum, "個");
				break;
			case RewardObjectResponse.OBJECT_TYPE_KEY_ITEM :
				MasterKeyItemRecord keyItem= Singleton<MasterDataManager> .Instance.MasterKeyItem.Find(objectId);
				objectStr = string.Format("{0} {1:#,0}{2}", keyItem.name, objectNum, "個");
				break;
			case RewardObjectResponse.OBJECT_TYPE_EXCHANGE_POINT :
				objectStr = string.Format("{0:#,0}{1}", objectNum, "交換P");
				break;
			case RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM :
				MasterRoomItemRecord roomItem= Singleton<MasterDataManager> .Instance.MasterRoomItem.Find(objectId);
				objectStr = string.Format("{0} {1:#,0}{2}", roomItem.Name, objectNum, "個");
				break;
			}
			
			return objectStr;
		}
		
		/// <summary>
		/// Returns the result of the matching GlobalData list's check for objectId. S-star, MP,
		/// EMP, exchange point and unlisted types have no list here and return false.
		/// </summary>
		public static bool isBookOn(int objectType, int objectId){
			bool isBookOn = false;
			switch (objectType) {
			case RewardObjectResponse.OBJECT_TYPE_COSTUME :
				isBookOn = GlobalData.Instance.CostumeList.IsCostume(objectId);
				break;
			case RewardObjectResponse.OBJECT_TYPE_ITEM :
				isBookOn = GlobalData.Instance.ItemList.IsItem(objectId);
				break;
			case RewardObjectResponse.OBJECT_TYPE_CHARA:
				isBookOn = GlobalData.Instance.CharaList.IsChara(objectId);
				break;
			case RewardObjectResponse.OBJECT_TYPE_SKILL:
				isBookOn = GlobalData.Instance.SkillList.IsSkill(objectId);
				break;
			case RewardObjectResponse.OBJECT_TYPE_RECOVERY_ITEM:
				isBookOn = GlobalData.Instance.RecoveryItemList.IsItem(objectId);
				break;
			case RewardObjectResponse.OBJECT_TYPE_KEY_ITEM:
				isBookOn = GlobalData.Instance.KeyItemList.IsItem(objectId);
				break;
			case RewardObjectResponse.OBJECT_TYPE_ROOM_ITEM:
				isBookOn = GlobalData.Instance.RoomItemList.IsRoomItem(objectId);
				break;
			}

			return isBookOn;
		}
	}
}
