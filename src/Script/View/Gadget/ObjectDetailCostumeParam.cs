/*
 * Fills the costume part of the detail widget: four stat values with arrows, an exp gauge, the
 * Allavo amount, the _cgCostumeObj marker and the costume's technique text. Stats come either from
 * the master costume record (SetMasterCostume) or from the player's owned costume in GlobalData
 * (SetCostume), and ObjectDetail calls one of them when it shows a costume. SetCostumeText is
 * called separately, after the stats, to show or hide the technique block.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Core;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Data.Master;


namespace Allavo.View.Gadget
{
    public class ObjectDetailCostumeParam : ViewMonoBehaviour
    {
        /// <summary>
        /// Each arrow sits beside its stat text and is shown only for a positive stat.
        /// </summary>
        [SerializeField]
        GameObject _arrowShootObj;
        [SerializeField]
        GameObject _arrowDribleObj;
        [SerializeField]
        GameObject _arrowPassObj;
        [SerializeField]
        GameObject _arrowDefenceObj;

        [SerializeField]
        GameObject _statusAreaObj;
        [SerializeField]
        Text _statusShootText;
        [SerializeField]
        Text _statusDribleText;
        [SerializeField]
        Text _statusPassText;
        [SerializeField]
        Text _statusDefenceText;

        [SerializeField]
        GameObject _expGaugeObj;
        [SerializeField]
        Slider _expGauge;
        /// <summary>
        /// Both setters below hide the level text.
        /// </summary>
        [SerializeField]
        Text _costumeLvText;
        [SerializeField]
        GameObject _costumeAllavoObj;
        [SerializeField]
        Text _costumeAllavoText;

        [SerializeField]
        GameObject _cgCostumeObj;

        [SerializeField]
        GameObject _costumeTextObj;
        [SerializeField]
        Text _costumeWazaText;
        [SerializeField]
        Text _costumeWazaDescriptionText;
        [SerializeField]
        GameObject _costumeWazaUseObj;
        [SerializeField]
        Text _costumeWazaUseText;


        /// <summary>
        /// Shows master values: the gauge is fixed at 0 and the Allavo amount is hidden, because
        /// there is no owned costume to read them from.
        /// </summary>
        public void SetMasterCostume(int costumeId)
        {
            gameObject.SetActive(true);

            var masterCostumeRecord = MasterDataManager.Instance.MasterCostume.Find(costumeId);

            _costumeLvText.gameObject.SetActive(false);

            _expGaugeObj.gameObject.SetActive(true);
            _expGauge.value = 0;

            _costumeAllavoObj.SetActive(false);

            _cgCostumeObj.SetActive(masterCostumeRecord.IsCGRarity);

            _statusAreaObj.SetActive(true);
            SetActiveStatusArrow(_arrowShootObj, masterCostumeRecord.shoot);
            SetActiveStatusArrow(_arrowDribleObj, masterCostumeRecord.dribble);
            SetActiveStatusArrow(_arrowPassObj, masterCostumeRecord.pass);
            SetActiveStatusArrow(_arrowDefenceObj, masterCostumeRecord.defense);

            _statusShootText.text = masterCostumeRecord.shoot.ToString();
            _statusDribleText.text = masterCostumeRecord.dribble.ToString();
            _statusPassText.text = masterCostumeRecord.pass.ToString();
            _statusDefenceText.text = masterCostumeRecord.defense.ToString();
        }
        /// <summary>
        /// Shows the owned costume. The gauge comes from GetLvExpRate and the Allavo amount is
        /// shown with grouped digits, e.g. 1234567 as 1,234,567.
        /// </summary>
        public void SetCostume(int costumeId)
        {
            gameObject.SetActive(true);

            var costume = GlobalData.Instance.CostumeList.GetCostume(costumeId);

            _costumeLvText.gameObject.SetActive(false);

            _expGaugeObj.gameObject.SetActive(true);
            _expGauge.value = costume.GetLvExpRate();

            _costumeAllavoObj.SetActive(true);
            _costumeAllavoText.text = string.Format("{0:#,0}", costume.Allavo);

            _cgCostumeObj.SetActive(costume.IsCGRarity);

            _statusAreaObj.SetActive(true);
            SetActiveStatusArrow(_arrowShootObj, costume.Shoot);
            SetActiveStatusArrow(_arrowDribleObj, costume.Dribble);
            SetActiveStatusArrow(_arrowPassObj, costume.Pass);
            SetActiveStatusArrow(_arrowDefenceObj, costume.Defense);

            _statusShootText.text = costume.Shoot.ToString();
            _statusDribleText.text = costume.Dribble.ToString();
            _statusPassText.text = costume.Pass.ToString();
            _statusDefenceText.text = costume.Defense.ToString();
        }
        /// <summary>
        /// costumeId is read only when active is true; callers that hide the block leave it out.
        /// </summary>
        public void SetCostumeText(bool active, bool isUser = false, int costumeId = -1)
        {
            _costumeTextObj.SetActive(active);
            if (!active) {
                return;
            }

            var masterCostumeRecord = MasterDataManager.Instance.MasterCostume.Find(costumeId);
            
            // No technique: a fixed label, an empty description and no unlock line.
            if (masterCostumeRecord.wazaId <= 0) {
                _costumeWazaUseObj.SetActive(false);
                _costumeWazaText.text = "技なし";
                _costumeWazaDescriptionText.text = string.Empty;
                return;
            }

            var masterWazaRecord = MasterDataManager.Instance.MasterWaza.Find(masterCostumeRecord.wazaId);

            // Stays false for master views, so they always show the locked layout with the generic
            // unlock text.
            bool isUseWaza = false;

            string wazaText = TextReplacer.WazaDescriotion(masterWazaRecord.Description, masterWazaRecord.Rate);

            string wazaUseText = "技習得度MAXで「技」開放";
            if (isUser) {
                var costume = GlobalData.Instance.CostumeList.GetCostume(costumeId);

                if (costume.IsWazaUse()) {
                    isUseWaza = true;
                } else {
                    // Shows the exp still needed, USE_WAZA_EXP minus the costume's Exp; an Exp 30
                    // below the constant shows 30.
                    wazaUseText = string.Format("あと{0}で「技」開放", Domain.Chara.Costume.USE_WAZA_EXP - costume.Exp);
                }

                // Owned costumes describe the technique with their own WazaPercent instead of the
                // master rate.
                wazaText = TextReplacer.WazaDescriotion(masterWazaRecord.Description, costume.WazaPercent);
            } 

            if (isUseWaza) {
                
                _costumeWazaUseObj.SetActive(false);

                _costumeWazaText.text = masterWazaRecord.Name;
                _costumeWazaDescriptionText.text = wazaText;
            } else {

                // The locked layout shows only the first line of the description; a two-line
                // description loses its second line.
                var wazaTextArray = wazaText.Split('\n');

                _costumeWazaUseObj.SetActive(true);
                _costumeWazaUseText.text = wazaUseText;

                _costumeWazaText.text = masterWazaRecord.Name;
                _costumeWazaDescriptionText.text = wazaTextArray[0];
            }
        }

        /// <summary>
        /// Positive values show the arrow; zero and negatives hide it.
        /// </summary>
        void SetActiveStatusArrow(GameObject arrowObj, int num)
        {
            if (num <= 0) {
                arrowObj.SetActive(false);
            } else {
                arrowObj.SetActive(true);
            }
        }
    }
}
