/*
 * Popup showing, per rarity, how many emblems are owned out of how many exist. Init must run
 * first, creating both tallies with zero for the four rarities. SetEmblemCount is then called once
 * per emblem, and SetText writes each line. Counts only grow, and calling Init again resets them.
 */
namespace Allavo.View.Emblem
{
    using UnityEngine;
    using System.Collections.Generic;
    using UnityEngine.UI;
    using Amazing.Unity;
    using Allavo.Domain.Emblem;

    // 希少度別取得数表示クラス
    public class EmblemRarityView : Gadget.PopUpWindow
    {
        [SerializeField]
        private Text _textBronzeNum = null;

        [SerializeField]
        private Text _textSilverNum = null;

        [SerializeField]
        private Text _textGoldNum = null;

        [SerializeField]
        private Text _textPlatinumNum = null;

        /// <summary>
        /// Owned count per rarity int.
        /// </summary>
        private Dictionary<int, int> _emblemNumDictionary = null;
        /// <summary>
        /// Total count per rarity int, incremented for every emblem whether owned or not.
        /// </summary>
        private Dictionary<int, int> _emblemMaxDictionary = null;

        // 初期化
        public void Init()
        {
            this.Initialize();
            this.SetButtonOne(true);
            this.SetCloseOnClickCallback(() =>
            {
                this.UpdatePopUp(false);
            });

            // 取得済み数初期化
            _emblemNumDictionary = new Dictionary<int, int>();
            _emblemNumDictionary.Add((int)EmblemRarityType.BRONZE, 0);
            _emblemNumDictionary.Add((int)EmblemRarityType.SILVER, 0);
            _emblemNumDictionary.Add((int)EmblemRarityType.GOLD, 0);
            _emblemNumDictionary.Add((int)EmblemRarityType.PLATINUM, 0);

            _emblemMaxDictionary = new Dictionary<int, int>();
            _emblemMaxDictionary.Add((int)EmblemRarityType.BRONZE, 0);
            _emblemMaxDictionary.Add((int)EmblemRarityType.SILVER, 0);
            _emblemMaxDictionary.Add((int)EmblemRarityType.GOLD, 0);
            _emblemMaxDictionary.Add((int)EmblemRarityType.PLATINUM, 0);
        }

        // ビューセット
        public void SetEmblemCount(int rarity, bool isGet)
        {
            // A rarity outside the four keys throws KeyNotFoundException, because ++ reads the
            // entry first.
            _emblemMaxDictionary[rarity]++;
            if (isGet) {
                // Example: three gold calls, one with isGet true, leave gold at 1 owned of 3.
                _emblemNumDictionary[rarity]++;
            }
        }

        // テキストをセット
        public void SetText()
        {
            // Each line reads owned over total with a count suffix, such as "1 / 3 個".
            var rarity = (int)EmblemRarityType.BRONZE;
            this.SetTextBronze(_emblemNumDictionary[rarity], _emblemMaxDictionary[rarity]);

            rarity = (int)EmblemRarityType.SILVER;
            this.SetTextSilver(_emblemNumDictionary[rarity], _emblemMaxDictionary[rarity]);

            rarity = (int)EmblemRarityType.GOLD;
            this.SetTextGold(_emblemNumDictionary[rarity], _emblemMaxDictionary[rarity]);

            rarity = (int)EmblemRarityType.PLATINUM;
            this.SetTextPlatinum(_emblemNumDictionary[rarity], _emblemMaxDictionary[rarity]);
        }

        private void SetTextBronze(int num, int maxNum)
        {
            _textBronzeNum.SetText("{0} / {1} 個", num, maxNum);
        }

        private void SetTextSilver(int num, int maxNum)
        {
            _textSilverNum.SetText("{0} / {1} 個", num, maxNum);
        }

        private void SetTextGold(int num, int maxNum)
        {
            _textGoldNum.SetText("{0} / {1} 個", num, maxNum);
        }

        private void SetTextPlatinum(int num, int maxNum)
        {
            _textPlatinumNum.SetText("{0} / {1} 個", num, maxNum);
        }
    }
}
