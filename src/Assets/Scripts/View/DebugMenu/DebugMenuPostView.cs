/*
 * A debug panel that sends currencies, costumes, items, room items and skills to the player's
 * present post. Each button handler reads its own count field and, where needed, the selected
 * dropdown label, turns them into object type, id and count, and hands them to AddPost, which also
 * needs the shared post-number field and sends one DebugAddPostAPI request. The Init methods build
 * the dropdown labels as colon-separated text with the id first (item labels have a category in
 * front), and the handlers split them back at the colons, so the label format and the parsing must
 * match. The costume list depends on the selected character, so InitSendCostumeChara fills the
 * character list before building the costume list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.DebugMenu;
using Allavo.Scene;
using Allavo.View.Common;

namespace Allavo.View.DebugMenu
{
	public class DebugMenuPostView : DebugMenuViewBase
    {
        /// <summary>
        /// Decides for each request whether isPaySStarBuy is sent as PaySStarBuy.SBUY or
        /// PaySStarBuy.NORMAL.
        /// </summary>
        [SerializeField]
		private Toggle _isPaySStarBuyToggle;

        /// <summary>
        /// Shared by every send button; read by AddPost and sent as postNum, separately from each
        /// handler's object count.
        /// </summary>
        [SerializeField]
        private InputField _sendPostNumInputField;


        [SerializeField]
        private InputField _sendSStarSendNumInputField;


        [SerializeField]
        private InputField _sendMPSendNumInputField;


        [SerializeField]
        private InputField _sendExchangePointSendNumInputField;


        [SerializeField]
        private Dropdown _sendCharaIdDropdown;

        [SerializeField]
        private Dropdown _sendCostumeIdDropdown;

        [SerializeField]
        private InputField _sendCostumeSendNumInputField;


        [SerializeField]
        private Dropdown _sendItemIdDropdown;

        [SerializeField]
        private InputField _sendItemSendNumInputField;

        [SerializeField]
        private Dropdown _sendRoomItemIdDropdown;


        [SerializeField]
        private Dropdown _sendSkillIdDropdown;

        [SerializeField]
        private InputField _sendSkillSendNumInputField;


		//初期化
		public override void InitView(DebugMenuScene root)
		{
			// 親
			base.InitView(root);

			// 衣装
			InitSendCostumeChara();
			// アイテム
			InitSendItem();
			// スキル
			InitSendSkill();
		}


        //ポスト投稿
        private void AddPost(int objectType, int objectId, int objectNum, string successText)
        {
            // Checked only after the handler's own count, so an empty post-number field blocks a
            // send even when the count is filled; only emptiness is tested, and non-numeric text
            // makes int.Parse throw.
            string sendPostNum = _sendPostNumInputField.text;
            if (string.IsNullOrEmpty(sendPostNum))
            {
                _root.SetDebugInfoTextError("設定個数が不正な値です");
                return;
            }

            //プレゼントポスト
            var requestParam = new DebugAddPostAPIRequest();
            requestParam.objectType = objectType;
            requestParam.objectId = objectId;
            requestParam.objectNum = objectNum;
            requestParam.isPaySStarBuy = _isPaySStarBuyToggle.isOn ? (int)PaySStarBuy.SBUY : (int)PaySStarBuy.NORMAL;
            requestParam.postNum = int.Parse(sendPostNum);

            var api = new DebugAddPostAPI();
            // The message reuses requestParam.postNum: successText "MP 1,000" with postNum 2 gives
            // "ポストに送信しました【MP 1,000 × 2】"; it is shown for any response passed to this callback,
            // since no response field is read.
            api.Request(requestParam, response =>
            {
                string debugInfoStr = string.Format("ポストに送信しました【{0} × {1}】", successText, requestParam.postNum);
                _root.SetDebugInfoTextSuccess(debugInfoStr);
            });
        }


        //Sスターポストボタンのクリックイベント
        public void OnClickSendSStarButton()
        {
            string sendSStarNum = _sendSStarSendNumInputField.text;
            if (string.IsNullOrEmpty(sendSStarNum))
            {
                _root.SetDebugInfoTextError("設定個数が不正な値です");
                return;
            }

            int objectType = (int)AddPostObjectType.SSTAR;
            // Currencies are identified by object type alone, so the id is sent as 0; the MP and
            // exchange point handlers do the same.
            int objectId = 0;
            int objectNum = int.Parse(sendSStarNum);
            // "#,0" adds digit grouping, so 12345 is shown as "12,345" under a culture that groups
            // with commas.
            string successText = string.Format("Sスター {0:#,0}", objectNum);
            AddPost(objectType, objectId, objectNum, successText);
        }


        //MPポストボタンのクリックイベント
        public void OnClickSendMPButton()
        {
            string sendMPNum = _sendMPSendNumInputField.text;
            if (string.IsNullOrEmpty(sendMPNum))
            {
                _root.SetDebugInfoTextError("設定個数が不正な値です");
                return;
            }

            int objectType = (int)AddPostObjectType.MP;
            int objectId = 0;
            int objectNum = int.Parse(sendMPNum);
            string successText = string.Format("MP {0:#,0}", objectNum);
            AddPost(objectType, objectId, objectNum, successText);
        }


        //交換ポイントポストボタンのクリックイベント
        public void OnClickSendExchangePointButton()
        {
            string sendExchangePointNum = _sendExchangePointSendNumInputField.text;
            if (string.IsNullOrEmpty(sendExchangePointNum))
            {
                _root.SetDebugInfoTextError("設定個数が不正な値です");
                return;
            }

            int objectType = (int)AddPostObjectType.EXCHANGE_POINT;
            int objectId = 0;
            int objectNum = int.Parse(sendExchangePointNum);
            string successText = string.Format("交換P {0:#,0}", objectNum);
            AddPost(objectType, objectId, objectNum, successText);
        }


        //衣装ポストボタンのクリックイベント
        public void OnClickSendCostumeButton()
        {
            string sendCostumeNum = _sendCostumeSendNumInputField.text;
            if (string.IsNullOrEmpty(sendCostumeNum))
            {
                _root.SetDebugInfoTextError("設定個数が不正な値です");
                return;
            }

            // Costume labels are "id:name"; the name is everything after the first colon, so a
            // name containing a colon stays whole.
            string sendCostumeIdStr = _sendCostumeIdDropdown.options[_sendCostumeIdDropdown.value].text;
            string sendCostumeId = sendCostumeIdStr.Substring(0, sendCostumeIdStr.IndexOf(':'));
            string sendCostumeName = sendCostumeIdStr.Substring(sendCostumeIdStr.IndexOf(':') + 1);

            int objectType = (int)AddPostObjectType.COSTUME;
            int objectId = int.Parse(sendCostumeId);
            int objectNum = int.Parse(sendCostumeNum);
            string successText = string.Format("衣装「{0}×{1}」", sendCostumeName, objectNum);
            AddPost(objectType, objectId, objectNum, successText);
        }


        //アイテムポストボタンのクリックイベント
        public void OnClickSendItemButton()
        {
            string sendItemNum = _sendItemSendNumInputField.text;
            if (string.IsNullOrEmpty(sendItemNum))
            {
                _root.SetDebugInfoTextError("設定個数が不正な値です");
                return;
            }

            string sendItemIdStr = _sendItemIdDropdown.options[_sendItemIdDropdown.value].text;
            // Item labels are "category:id:name", so the three parts are category, id and name.
            string[] list = sendItemIdStr.Split(':');
            string sendItemType = list[0];
            string sendItemId = list[1];
            string sendItemName = list[2];

            int objectType = (int)AddPostObjectType.ITEM;
            // The category text written by InitSendItem selects the type: "差し入れ" stays ITEM,
            // "回復アイテム" becomes ITEM4 and "鍵" becomes ITEM5, so these strings must match those in
            // InitSendItem.
            if (sendItemType == "回復アイテム")
            {
                objectType = (int)AddPostObjectType.ITEM4;
            }
            else if (sendItemType == "鍵")
            {
                objectType = (int)AddPostObjectType.ITEM5;
            }

            int objectId = int.Parse(sendItemId);
            int objectNum = int.Parse(sendItemNum);
            string successText = string.Format("{0}「{1}×{2}」", sendItemType, sendItemName, objectNum);
            AddPost(objectType, objectId, objectNum, successText);
        }


        //家具アイテムポストボタンのクリックイベント
        public void OnClickSendRoomItemButton()
        {
            // Room items have no count field of their own and use the item count field.
            string sendItemNum = _sendItemSendNumInputField.text;
            if (string.IsNullOrEmpty(sendItemNum))
            {
                _root.SetDebugInfoTextError("設定個数が不正な値です");
                return;
            }

            // Room item labels are "id:name" with no category part, so the id is the first split
            // part here.
            string sendItemIdStr = _sendRoomItemIdDropdown.options[_sendRoomItemIdDropdown.value].text;
            string[] list = sendItemIdStr.Split(':');
            string sendItemId = list[0];
            string sendItemName = list[1];

            int objectType = (int)AddPostObjectType.ROOM_ITEM;
            int objectId = int.Parse(sendItemId);
            int objectNum = int.Parse(sendItemNum);
            string successText = string.Format("「{0}×{1}」", sendItemName, objectNum);
            AddPost(objectType, objectId, objectNum, successText);
        }


        //スキルポストボタンのクリックイベント
        public void OnClickSendSkillButton()
        {
            string sendSkillNum = _sendSkillSendNumInputField.text;
            if (string.IsNullOrEmpty(sendSkillNum))
            {
                _root.SetDebugInfoTextError("設定個数が不正な値です");
                return;
            }

            string sendSkillIdStr = _sendSkillIdDropdown.options[_sendSkillIdDropdown.value].text;
            // Same "id:name" parsing as costumes, with the name taken after the first colon.
            string sendSkillId = sendSkillIdStr.Substring(0, sendSkillIdStr.IndexOf(':'));
            string sendSkillName = sendSkillIdStr.Substring(sendSkillIdStr.IndexOf(':') + 1);

            int objectType = (int)AddPostObjectType.SKILL;
            int objectId = int.Parse(sendSkillId);
            int objectNum = int.Parse(sendSkillNum);
            string successText = string.Format("スキル「{0}×{1}」", sendSkillName, objectNum);
            AddPost(objectType, objectId, objectNum, successText);
        }


        //衣装用キャラ一覧初期化
        public void InitSendCostumeChara()
        {
            // The character master is loaded before FindAll; options follow the dictionary's
            // enumeration order.
            Singleton<MasterDataManager>.Instance.LoadMasterChara();
            Dictionary<int, MasterCharaRecord> list = Singleton<MasterDataManager>.Instance.MasterChara.FindAll();

            _sendCharaIdDropdown.options.Clear();
            foreach (KeyValuePair<int, MasterCharaRecord> pair in list)
            {
                var item = new Dropdown.OptionData(string.Format("{0}:{1}", pair.Value.CharaId, pair.Value.Name));
                _sendCharaIdDropdown.options.Add(item);
            }
            _sendCharaIdDropdown.RefreshShownValue();

            // 衣装
            InitSendCostume();
        }


        //衣装一覧初期化
        public void InitSendCostume()
        {
            // Without characters it returns before touching the costume list; otherwise it
            // rebuilds that list for whichever character is selected now, so calling it again
            // picks up a new selection.
            if (_sendCharaIdDropdown.options.Count <= 0)
            {
                return;
            }

            string sendCharaIdStr = _sendCharaIdDropdown.options[_sendCharaIdDropdown.value].text;
            string sendCharaId = sendCharaIdStr.Substring(0, sendCharaIdStr.IndexOf(':'));
            int charaId = int.Parse(sendCharaId);
            
            Singleton<MasterDataManager>.Instance.LoadMasterCostume();
            // Only costumes of the selected character are listed, in the order FindByCharaId
            // returns them.
            List<MasterCostumeRecord> list = Singleton<MasterDataManager>.Instance.MasterCostume.FindByCharaId(charaId);
            _sendCostumeIdDropdown.options.Clear();
            foreach (MasterCostumeRecord record in list)
            {
                var item = new Dropdown.OptionData(string.Format("{0}:{1}", record.costumeId, record.name));
                _sendCostumeIdDropdown.options.Add(item);
            }
            _sendCostumeIdDropdown.RefreshShownValue();
        }


        //アイテム一覧初期化
        public void InitSendItem()
        {
            // Normal, recovery and key items share one dropdown, so each label carries its
            // category in front, which OnClickSendItemButton uses to choose the object type.
            _sendItemIdDropdown.options.Clear();
            Dictionary<int, MasterItemRecord> itemList = Singleton<MasterDataManager>.Instance.MasterItem.FindAll();
            foreach (KeyValuePair<int, MasterItemRecord> pair in itemList)
            {
                var item = new Dropdown.OptionData(string.Format("{0}:{1}:{2}", "差し入れ", pair.Value.item_id, pair.Value.name));
                _sendItemIdDropdown.options.Add(item);
            }

            Dictionary<int, MasterRecoveryItemRecord> recoveryItemList = Singleton<MasterDataManager>.Instance.MasterRecoveryItem.FindAll();
            foreach (KeyValuePair<int, MasterRecoveryItemRecord> pair in recoveryItemList)
            {
                var item = new Dropdown.OptionData(string.Format("{0}:{1}:{2}", "回復アイテム", pair.Value.item_id, pair.Value.name));
                _sendItemIdDropdown.options.Add(item);
            }

            Dictionary<int, MasterKeyItemRecord> keyItemList = Singleton<MasterDataManager>.Instance.MasterKeyItem.FindAll();
            foreach (KeyValuePair<int, MasterKeyItemRecord> pair in keyItemList)
            {
                var item = new Dropdown.OptionData(string.Format("{0}:{1}:{2}", "鍵", pair.Value.item_id, pair.Value.name));
                _sendItemIdDropdown.options.Add(item);
            }
            _sendItemIdDropdown.RefreshShownValue();

            // 家具アイテム
            _sendRoomItemIdDropdown.options.Clear();
            // The room item master is keyed by string, but only RoomItemId and Name go into each
            // label.
            Dictionary<string, MasterRoomItemRecord> roomItemList = Singleton<MasterDataManager>.Instance.MasterRoomItem.FindAll();

            foreach (KeyValuePair<string, MasterRoomItemRecord> pair in roomItemList)
            {
                var item = new Dropdown.OptionData(string.Format("{0}:{1}", pair.Value.RoomItemId, pair.Value.Name));
                _sendRoomItemIdDropdown.options.Add(item);
            }
            _sendRoomItemIdDropdown.RefreshShownValue();
        }


        //スキル一覧初期化
        public void InitSendSkill()
        {
            // Skill master is loaded before FindAll, like the character master above; labels are
            // "id:name".
            Singleton<MasterDataManager>.Instance.LoadMasterSkill();
            Dictionary<int, MasterSkillRecord> list = Singleton<MasterDataManager>.Instance.MasterSkill.FindAll();

            _sendSkillIdDropdown.options.Clear();
            foreach (KeyValuePair<int, MasterSkillRecord> pair in list)
            {
                var item = new Dropdown.OptionData(string.Format("{0}:{1}", pair.Value.SkillId, pair.Value.Name));
                _sendSkillIdDropdown.options.Add(item);
            }
            _sendSkillIdDropdown.RefreshShownValue();
        }
    }
}
