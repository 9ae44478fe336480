/*
 * Shows one cell of the character list. A cell is either a blank filler (id -1) or a character's
 * bust-up image and name. When a target character is set, it also shows the target's icon and
 * name, the allavo value for the pair and the pair's open rate. The owning list view calls
 * Initialize once and then calls SetCharaId each time the cell is reused. Clicking the button
 * plays a sound and reports the stored id back to that list view.
 */
namespace Allavo.View.AllavoMap {

  using Amazing.Unity;
  using Allavo.Core;
  using Allavo.Domain.Core;

  using UnityEngine;
  using UnityEngine.UI;
  using Amazing.Audio;

  public class AllavoMapCharaListItemView : ViewMonoBehaviour {

    [SerializeField]
    GameObject _onObject;

    [SerializeField]
    GameObject _offObject;

    [SerializeField]
    Button _charaButton;

    [SerializeField]
    Image _charaImage;

    [SerializeField]
    Image _charaIconImage;

    [SerializeField]
    GameObject _allavoDetail;

    [SerializeField]
    Text _allavoText;

    [SerializeField]
    Text _charaNameText;

    [SerializeField]
    Text _targetCharaNameText;

    [SerializeField]
    Text _scenarioNumText;

    // AllavoMapCharaListView
    AllavoMapCharaListView _charaList;

    /// <summary>
    /// Holds the id last passed to SetCharaId, with -1 marking a filler cell; clicks report this
    /// value and GetCharaId returns it.
    /// </summary>
    int _charaId;

    //---------------

    public void Initialize(AllavoMapCharaListView charaList) {
      this._charaList = charaList;
      // Must run before any click, since OnClickButton forwards through _charaList.
      this._charaButton.onClick.AddListener(this.OnClickButton);
    }

    public void SetCharaId(int charaId, int targetCharaId) {
      this._charaId = charaId;
      if (this._charaId != -1) {
        this._onObject.SetActive(true);
        this._offObject.SetActive(false);

        // The profile master is loaded here, before SetTargetCharaId reads the target's name from
        // it, so this call must come first.
        Amazing.Singleton<MasterDataManager>.Instance.LoadMasterCharaProfile();
        var charaName = Amazing.Singleton<MasterDataManager>.Instance.MasterCharaProfile.GetCharaName(charaId);
        // The image stays transparent until the asynchronous load hands back a sprite, so the
        // sprite this reused cell showed earlier does not appear meanwhile.
        this._charaImage.color = Color.clear;
        SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaBustupImage(charaId, (sprite) => {
          this._charaImage.sprite = sprite;
          this._charaImage.color = Color.white;
          this._charaImage.SetNativeSize();
          // The sprite is set to its native size and then scaled to 80% in x and y.
          this._charaImage.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1f);
        });

        this._charaNameText.text = charaName;

        this.SetTargetCharaId(charaId, targetCharaId);

      } else {
        this._onObject.SetActive(false);
        this._offObject.SetActive(true);
      }
    }

    private void SetTargetCharaId(int charaId, int targetCharaId) {
      // A target id of -1 means there is no target, so the icon, allavo detail and allavo value
      // are hidden and no pair data is read.
      if (targetCharaId == -1) {
        this._charaIconImage.gameObject.SetActive(false);
        this._allavoDetail.SetActive(false);
        this._allavoText.gameObject.SetActive(false);
      } else {
        this._charaIconImage.gameObject.SetActive(true);
        this._allavoDetail.SetActive(true);
        this._allavoText.gameObject.SetActive(true);

        this._charaIconImage.color = Color.clear;
        SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(targetCharaId, (sprite) => {
          this._charaIconImage.sprite = sprite;
          this._charaIconImage.color = Color.white;
        });

        var charaName = Amazing.Singleton<MasterDataManager>.Instance.MasterCharaProfile.GetCharaName(targetCharaId);
        this._targetCharaNameText.text = charaName;

        var allavo = GlobalData.Instance.CharaAllavoList.GetAllavo(charaId, targetCharaId);
        this._allavoText.SetText("{0}", allavo);

        this.SetAllavoMapOpenRateText(charaId, targetCharaId);
      }
    }

    private void SetAllavoMapOpenRateText(int charaId, int targetCharaId) {
      // Ids are ordered low to high before the lookup, so (5, 3) and (3, 5) both query
      // GetOpenRate(3, 5).
      if (charaId > targetCharaId) {
        var tempCharaId = charaId;
        charaId = targetCharaId;
        targetCharaId = tempCharaId;
      }

      var openRate = GlobalData.Instance.AllavoMapCharaList.GetOpenRate(charaId, targetCharaId);
      this._scenarioNumText.text = string.Format("開放率 {0}%", openRate);
    }

    //---------------

    /// <summary>
    /// ボタンクリックコールバック
    /// </summary>
    void OnClickButton() {
      // Plays sound effect 1, then hands the stored id to the list view; for a filler cell that id
      // is -1.
      Amazing.Singleton<AudioManager>.Instance.PlaySE(1);
      this._charaList.OnSelectChara(this._charaId);
    }

    public int GetCharaId() {
      return _charaId;
    }

    public void SetInteractableCharaButton(bool v) {
      this._charaButton.interactable = v;
    }
  }
}
