using Allavo.View.Gadget;
using UnityEngine.UI;

namespace Allavo.View.Gacha
{
    /// <summary>
    /// ガチャリストのショートカットボタンクラス.
    /// </summary>
    public class GachaShortCutView : SwitchButton
    {
        /// <summary>
        /// 文字(aimgOn).
        /// </summary>
        [UnityEngine.SerializeField]
        Text _selectNameText;

        /// <summary>
        /// 文字(aimgOff).
        /// </summary>
        [UnityEngine.SerializeField]
        Text _noSelectNameText;

        /// <summary>
        /// ガチャリスト.
        /// </summary>
        private GachaListView _root;

        /// <summary>
        /// ガチャID.
        /// </summary>
        private int _gahcaId;

        /// <summary>
        /// ガチャ情報.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="gachaId"></param>
        /// <param name="text"></param>
        public void SetGacha(GachaListView root, int gachaId, string text)
        {
            // GachaListView reuses shortcuts on reinitialization, so the action and texts are set
            // again on every call.
            SetButtonAction(OnClick);

            _root = root;
            // Stores the id rather than an index, so a tap still finds the right gacha after
            // RemoveGacha shifts indexes.
            _gahcaId = gachaId;
            _selectNameText.text = text;
            _noSelectNameText.text = text;
        }

        /// <summary>
        /// ボタンの有効設定.
        /// </summary>
        /// <param name="active"></param>
        public void SetButtonEnable(bool active)
        {
            // Only the Button component is toggled, so the visuals stay as they are.
            Button.enabled = active;
        }

        private void OnClick()
        {
            Amazing.Audio.AudioManager.Instance.PlaySE(1);
            // SetGachaScroll does nothing for an id no longer in the list.
            _root.SetGachaScroll(_gahcaId);
        }
    }
}
