/*
 * One entry in the character list: it shows a character's name and icon, and when displayed, the
 * target's icon and a PracticeStatusAllavoView for the pair. `SetCharaData` reads the name from
 * master data and loads the icon through a callback. `Display` hides the entry when no character
 * is set or when it is the target. `OnCharaSelect` hands the choice to the owning list view.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Practice.LittlePresent
{
    public class PracticeCharaListLayoutView : MonoBehaviour
    {
        [SerializeField]
        private Image _charaImage = null;

        [SerializeField]
        private Text _charaNameText = null;

        [SerializeField]
        private PracticeStatusAllavoView _allavoView = null;

        [SerializeField]
        private PracticeCharaListView _charaListView = null;

        [SerializeField]
        private Image _charaIconImage = null;

        private int _charaId;
        public int CharaId
        {
            get { return _charaId; }
        }

        public void Init()
        {
            // The clear colour keeps the image invisible until SetCharaIconImage gets the icon and
            // sets it to white.
            _charaImage.color = Color.clear;

            gameObject.SetActive(false);
        }

        public void SetCharaData(int charaId)
        {
            _charaId = charaId;

            MasterCharaRecord record = Singleton<MasterDataManager>.Instance.MasterChara.Find(_charaId);
            _charaNameText.text = record.Name;

            SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(charaId, SetCharaIconImage);
        }

        public void SetCharaIconImage(Sprite iconImage)
        {
            _charaImage.color = Color.white;
            _charaImage.sprite = iconImage;
        }

        public void SetTargetIconImage(Sprite iconImage)
        {
            _charaIconImage.color = Color.white;
            _charaIconImage.sprite = iconImage;
        }

        public void Display(int targetId, bool isActive)
        {
            // A `_charaId` of 0 means SetCharaData has not run, and a character cannot be listed
            // as its own target.
            if (_charaId == 0 || targetId == _charaId)
            {
                gameObject.SetActive(false);
                return;
            }

            // The target icon is requested even when isActive is false. In that case the entry's
            // active state is left as it is.
            SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(targetId, SetTargetIconImage);

            if (isActive)
            {
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }

                _allavoView.UpdateView(targetId, _charaId, 0, true);
            }
        }

        public void OnCharaSelect()
        {
            Singleton<AudioManager>.Instance.PlaySE((int)SeId.KetteiOk);

            _charaListView.OnCharaSelect(_charaId);
        }
    }
}
