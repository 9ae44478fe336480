/*
 * Lets the player toggle rarity and possession filters for the emblem list, with one check mark
 * per toggle. It always edits its own copy of the EmblemFilter, made in Init and again in
 * SetEmblemFilter, so toggles leave the caller's filter alone until the caller reads
 * GetEmblemFilterData. That read happens from the true button callback, which the owner sets. Each
 * On handler plays a sound, flips one flag through a Press helper and shows its check mark to
 * match the new value. InitCheckMark brings all six marks in line with the filter after each fresh
 * copy.
 */
namespace Allavo.View.Emblem
{
    using UnityEngine;
    using Amazing.Audio;
    using Domain.Emblem;

    // 称号検索ダイアログ
    public class EmblemFilterView : Gadget.PopUpWindow
    {
        [SerializeField]
        private GameObject _checkMarkBronze = null;

        [SerializeField]
        private GameObject _checkMarkSilver = null;

        [SerializeField]
        private GameObject _checkMarkGold = null;

        [SerializeField]
        private GameObject _checkMarkPlatinum = null;

        [SerializeField]
        private GameObject _checkMarkPossession = null;

        [SerializeField]
        private GameObject _checkMarkNotPossession = null;

        /// <summary>
        /// Working copy; it is replaced on each SetEmblemFilter, so toggles made without pressing
        /// the set button are dropped on the next open.
        /// </summary>
        private EmblemFilter _emblemFilter = null;

        // 初期化
        public void Init(EmblemFilter emblemFilter)
        {
            this.Initialize();
            this.SetFalseButtonText("閉じる", 20);
            this.SetFalseOnClickCallback(() =>
            {
                this.UpdatePopUp(false);
            });
            // Only the label is set here; the click handler for this button is supplied by
            // EmblemListView.
            this.SetTrueButtonText("設定する", 20);
            // The copy constructor keeps the caller's filter from changing while the player
            // toggles.
            _emblemFilter = new EmblemFilter(emblemFilter);
            this.InitCheckMark();
        }

        // セッター
        public void SetEmblemFilter(EmblemFilter emblemFilter)
        {
            _emblemFilter = new EmblemFilter(emblemFilter);
            this.InitCheckMark();
        }

        // ゲッター
        public EmblemFilter GetEmblemFilterData()
        {
            // Returns the working copy itself; EmblemListView stores it as its applied filter, and
            // the next SetEmblemFilter replaces this field with a new copy, so the two stop
            // sharing an object.
            return _emblemFilter;
        }

        /// <summary>
        /// Every rarity handler follows one pattern: flip that rarity's flag, then show the check
        /// mark exactly when the rarity is now included.
        /// </summary>
        public void OnBronze()
        {
            AudioManager.Instance.PlaySE((int)AudioGlobalData.UI_SE.COMMON_OPEN);
            var filterSet = this.PressRarityFilterSet(EmblemRarityType.BRONZE);
            _checkMarkBronze.SetActive(filterSet);
        }

        public void OnSilver()
        {
            AudioManager.Instance.PlaySE((int)AudioGlobalData.UI_SE.COMMON_OPEN);
            var filterSet = this.PressRarityFilterSet(EmblemRarityType.SILVER);
            _checkMarkSilver.SetActive(filterSet);
        }

        public void OnGold()
        {
            AudioManager.Instance.PlaySE((int)AudioGlobalData.UI_SE.COMMON_OPEN);
            var filterSet = this.PressRarityFilterSet(EmblemRarityType.GOLD);
            _checkMarkGold.SetActive(filterSet);
        }

        public void OnPlatinum()
        {
            AudioManager.Instance.PlaySE((int)AudioGlobalData.UI_SE.COMMON_OPEN);
            var filterSet = this.PressRarityFilterSet(EmblemRarityType.PLATINUM);
            _checkMarkPlatinum.SetActive(filterSet);
        }

        /// <summary>
        /// The possession flag governs owned emblems and the not-possession flag governs unowned
        /// ones; both may be on at once.
        /// </summary>
        public void OnPossession()
        {
            AudioManager.Instance.PlaySE((int)AudioGlobalData.UI_SE.COMMON_OPEN);
            var filterSet = this.PressPossessionFilterSet();
            _checkMarkPossession.SetActive(filterSet);
        }

        public void OnNotPossession()
        {
            AudioManager.Instance.PlaySE((int)AudioGlobalData.UI_SE.COMMON_OPEN);
            var filterSet = this.PressPossessionFilterSet(true);
            _checkMarkNotPossession.SetActive(filterSet);
        }

        // 希少度のフィルター変更
        private bool PressRarityFilterSet(EmblemRarityType rarityType)
        {
            // The enum is cast to the same int key that EmblemListView.IsFilter passes from the
            // master rarity.
            var rarity = (int)rarityType;

            // Example: bronze on, so the flag becomes false, the method returns false and OnBronze
            // hides the bronze mark.
            var flag = _emblemFilter.GetRarityFilterFlag(rarity);
            flag = !flag;
            _emblemFilter.SetRarityFilterFlag(rarity, flag);

            return flag;
        }

        // 所持状態による称号の検索条件を設定
        private bool PressPossessionFilterSet(bool notPossession = false)
        {
            var flag = false;

            // The default argument false selects the possession flag; OnNotPossession passes true.
            flag = notPossession ? _emblemFilter.NotPossessionFilter : _emblemFilter.PossessionFilter;

            flag = !flag;
            if (notPossession)
            {
                _emblemFilter.SetNotPossessionFilter(flag);
            }
            else
            {
                _emblemFilter.SetPossessionFilter(flag);
            }

            return flag;
        }

        // 検索条件を初期化
        private void InitCheckMark()
        {
            var bronze = _emblemFilter.GetRarityFilterFlag((int)EmblemRarityType.BRONZE);
            var silver = _emblemFilter.GetRarityFilterFlag((int)EmblemRarityType.SILVER);
            var gold = _emblemFilter.GetRarityFilterFlag((int)EmblemRarityType.GOLD);
            var platinum = _emblemFilter.GetRarityFilterFlag((int)EmblemRarityType.PLATINUM);
            var possession = _emblemFilter.PossessionFilter;
            var notPossession = _emblemFilter.NotPossessionFilter;

            // Each mark is only touched when its state differs from the filter.
            if (_checkMarkBronze.activeSelf != bronze)
            {
                _checkMarkBronze.SetActive(bronze);
            }
            if (_checkMarkSilver.activeSelf != silver)
            {
                _checkMarkSilver.SetActive(silver);
            }
            if (_checkMarkGold.activeSelf != gold)
            {
                _checkMarkGold.SetActive(gold);
            }
            if (_checkMarkPlatinum.activeSelf != platinum)
            {
                _checkMarkPlatinum.SetActive(platinum);
            }
            if (_checkMarkPossession.activeSelf != possession)
            {
                _checkMarkPossession.SetActive(possession);
            }
            if (_checkMarkNotPossession.activeSelf != notPossession)
            {
                _checkMarkNotPossession.SetActive(notPossession);
            }
        }
    }
}
