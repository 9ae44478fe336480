/*
 * Shows a small emblem medal: a rarity icon from the passed sprite storage and the emblem name.
 */
namespace Allavo.View.Emblem
{
    using UnityEngine;
    using UnityEngine.UI;
    using Allavo.Domain.Emblem;

    // つどい画面、マイページで表示される称号のメダル
    public class EmblemMedalView : ViewMonoBehaviour
    {
        [SerializeField]
        private Image _imageRarityIcon = null;

        [SerializeField]
        private Text _textName = null;

        // レアリティと名称のセット
        public void SetEmblemObject(int rarity, string name, EmblemSpriteStorage storage)
        {
            _imageRarityIcon.sprite = storage.GetIconSprite(rarity);
            _textName.text = name;
        }

        public void SetAcitve(bool isActive)
        {
            // SetActive is skipped when the object is already in the requested state.
            if (this.gameObject.activeSelf == isActive) {
                return;
            }

            this.gameObject.SetActive(isActive);
        }
    }
}
