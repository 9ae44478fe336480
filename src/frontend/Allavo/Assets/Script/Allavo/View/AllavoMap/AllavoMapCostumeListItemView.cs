/*
 * One cell of the costume grid: it shows a costume, or an empty cell when the id is -1, and
 * reports its id when clicked. Initialize links the cell to its list view. The list's update
 * callback calls SetCostumeId each time the cell is refilled. The bond value and open rate appear
 * only when a target character id is given.
 */
using UnityEngine;
using UnityEngine.UI;

using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Gadget;


namespace Allavo.View.AllavoMap
{
    public class AllavoMapCostumeListItemView : ViewMonoBehaviour
    {
        /// <summary>v選択した時のObj</summary>
        [SerializeField]
        GameObject _onObject;

        /// <summary>v非選択時のObj</summary>
        [SerializeField]
        GameObject _offObject;

		/// <summary>vコスチュームボタン</summary>
		[SerializeField]
        Button _costumeButton;

        /// <summary>v衣装アイコン</summary>
        [SerializeField]
        Image _costumeImage;

        /// <summary>v絆表示Object</summary>
        [SerializeField]
        GameObject _allavoDetail;

        /// <summary>v絆テキスト</summary>
        [SerializeField]
        Text _allavoText;

        /// <summary>v衣装名テキスト</summary>
        [SerializeField]
        Text _costumeNameText;

        /// <summary>v目標とする衣装名テキスト</summary>
        [SerializeField]
        Text _targetCostumeNameText;

        /// <summary>vシナリオ再生数テキスト</summary>
        [SerializeField]
        Text _scenarioNumText;
        
        

        /// <summary>vシナリオ編集リストビュー</summary>
        AllavoMapCostumeListView _costumeListView;

        /// <summary>v衣装ID(MasterCostume)</summary>
        int _costumeId;



        /// <summary>p衣装ID(MasterCostume)
        /// <summary>
        public int CostumeId
        {
            get
            {
                return _costumeId;
            }
        }



        /// <summary>h初期化処理
        /// <summary>
        /// <param name="costumeListView">衣装編集リストビュー</param>
        public void Initialize(AllavoMapCostumeListView costumeListView)
        {
            _costumeListView = costumeListView;
            // The listener reads _costumeId when clicked, so a reused cell always reports the id
            // it holds now.
            _costumeButton.onClick.AddListener(OnClickButton);
        }

        
        
        /// <summary>h衣装IDを設定する
        /// <summary>
        /// <param name="costume">MasterCostumeのcostume_id</param>
        /// <param name="targetCharaId">目標キャラのキャラID</param>
        public void SetCostumeId(int costume, int targetCharaId)
        {
            _costumeId = costume;

            // The list view pads the grid with -1 cells. Such a cell shows the off object and does
            // not change the texts it already had.
            if (_costumeId != -1)
            {
				_onObject.SetActive(true);
				_offObject.SetActive(false);

				// アイコン画像
				_costumeImage.color = Color.clear;
				// The loader takes the character, month and number that CostumeId gives for this
				// costume id.
				CostumeId costumeId = new CostumeId(_costumeId);
				SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaCostumeImageCheckGK(costumeId.CharaId, costumeId.Month, costumeId.No, (sprite) =>
				{
					_costumeImage.sprite = sprite;
					_costumeImage.color = Color.white;
					_costumeImage.SetNativeSize();
				});

				// 衣装情報
				var masterDataManager = Singleton<MasterDataManager>.Instance;
                MasterCostumeRecord csvRecord = masterDataManager.MasterCostume.Find(_costumeId);
                _costumeNameText.text = csvRecord.name;
				// Both name texts get the same costume name.
				_targetCostumeNameText.text = csvRecord.name;
				
				// 絆表示・シナリオ数表示
				SetTargetCharaId(_costumeId, targetCharaId);
            }
            else
            {
                _onObject.SetActive(false);
                _offObject.SetActive(true);
            }
        }


        /// <summary>h絆とシナリオ再生数の表示を切り替える
        /// <summary>
        /// <param name="costumeId">コスチュームID</param>
        /// <param name="targetCharaId">目標キャラクターID</param>
        public void SetTargetCharaId(int costumeId, int targetCharaId)
        {
            // A target of -1 hides the bond object and bond text. The open rate text is left as it
            // is.
            if (targetCharaId == -1)
            {
                // 目標キャラが指定されていない場合は、絆とシナリオ数を隠す
                _allavoDetail.gameObject.SetActive(false);
                _allavoText.gameObject.SetActive(false);
            }
            else
            {
                // 目標キャラクターの絆を表示する
                _allavoDetail.gameObject.SetActive(true);
                _allavoText.gameObject.SetActive(true);
                // The bond value is read from the player's costume list for this costume id, not
                // from the target character.
                int allavo = GlobalData.Instance.CostumeList.GetCostume(costumeId).Allavo;
                _allavoText.SetText("{0}", allavo);

                // 目標キャラ絆マップ開放率
                SetAllavoMapOpenRateText(targetCharaId, costumeId);
            }
        }

        
        
        /// <summary>h絆マップ開放率の表示
        /// <summary>
        private void SetAllavoMapOpenRateText(int charaId, int costumeId)
        {
            // 開放率計算
            int openRate = GlobalData.Instance.AllavoMapCostumeList.GetOpenRate(charaId, costumeId);
            // The open rate is an integer percentage, e.g. 40 is shown as "開放率 40%".
            _scenarioNumText.text = string.Format("開放率 {0}%", openRate);
        }
        
        
        
        /// <summary>h衣装選択ボタンを押したときの処理
        /// <summary>
        private void OnClickButton()
        {
			//デフォルト音設定
			AudioManager.Instance.PlaySE(1);
			
			//選択された衣装idを通知する
			_costumeListView.OnSelectCostume(_costumeId);
        }
    }
}
