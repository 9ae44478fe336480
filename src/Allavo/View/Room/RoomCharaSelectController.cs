/*
 * Builds one select button per character in the global character list by cloning a template
 * button. Each button is marked as already selected when the room load data holds that character.
 * Every button press goes through OnCharaSelectButton to the room view.
 */
namespace Allavo.View.Room
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    using Data.Master;
    using Domain.Core;
    using Domain.Chara;
    using Domain.Item;
    using Domain.Room;

    public class RoomCharaSelectController : MonoBehaviour
    {
        [SerializeField]
        private RoomView _view = null;

        [SerializeField]
        private RoomCharaSelectButton _selectButtonBase = null;

        private RoomCharaSelectButton[] _CharaSelectButtonArray = null;

        public void LoadCharaSelectData(RoomLoad roomLoad)
        {
            List<Chara> charaList = GlobalData.Instance.CharaList.GetCharas();

            int charaNum = charaList.Count;
            _CharaSelectButtonArray = new RoomCharaSelectButton[charaNum];

            for (int i = 0; i < charaNum; i++)
            {
                int charaId = charaList[i].CharaId;
                string charaName = charaList[i].Name;

                // Each clone goes under the template's own parent, so the new buttons line up
                // beside the template in the same container.
                RoomCharaSelectButton button = Instantiate(_selectButtonBase, _selectButtonBase.transform.parent) as RoomCharaSelectButton;

                // 配置キャラに含まれるかどうか
                bool isAlreadySelect = roomLoad.FindByCharaId(charaId) == null ? false : true;
                button.Setup(charaId, charaName, isAlreadySelect, OnCharaSelectButton);
            }
        }

        // キャラ選択ボタンを押した時のコールバック
        public void OnCharaSelectButton(int charaId)
        {
            _view.OnCharaSelectButton(charaId);
        }
    }
}
