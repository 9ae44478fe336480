/*
 * Shows the detail panel for one event map node. UpdateInfo stores the scene and master record,
 * loads the node icon asynchronously and fills the title, detail and EMP cost texts. It also shows
 * the unlock-condition story and sets the action button's label and interactability from the
 * node's unlocked, selectable and story state. OnClickUnlockButton checks the unlock state again
 * and then plays the node's scenario, shows the not-enough-EMP popup, or asks the scene to call
 * the open API. UpdateInfo must run before any click, which reads _record and _eventMapScene.
 */
namespace Allavo.View.EventMap
{
    using UnityEngine;
    using UnityEngine.UI;
    using Amazing.Unity;
    using Allavo.Data.Master;
    using Allavo.Domain.Core;
    using Allavo.Scene;
    using Allavo.Domain.AllavoMap;
    using Allavo.View.AllavoMap;
    using Amazing.Audio;

    // イベントマップの詳細表示
    class EventMapDetailView : ViewMonoBehaviour
    {
        [SerializeField]
        private Image _nodeImage = null;
        [SerializeField]
        private Text _titleText = null;
        [SerializeField]
        private Text _detailText = null;
        [SerializeField]
        private Text _consumeMPText = null;
        [SerializeField]
        private AllavoMapUnlockCondition _allavoMapUnlockConditionStory = null;
        [SerializeField]
        private Button _unlockButton = null;
        [SerializeField]
        private Text _unlockButtonText = null;
        [SerializeField]
        private Image _mpImage = null;
        [SerializeField]
        private Text _warningText = null;

        EventMapScene _eventMapScene = null;
        MasterEventMapRecord _record = null;
        /// <summary>
        /// Cached result of the story condition; ShowUnlockConditionStory reads it, so it is set
        /// just before that call.
        /// </summary>
        bool _isUnlockStory = false;

        // 情報更新
        public void UpdateInfo(EventMapScene eventMapScene, MasterEventMapRecord record)
        {
            _eventMapScene = eventMapScene;
            _record = record;

            // 解放状態
            bool isUnlock = GlobalData.Instance.EventMapList.isUnlockNode(record);
            // シナリオがあるかどうか（特定のサンキュサポートカードだけ演出なし）
            bool hasScenarioWithCG = AllavoMapUtil.HasScenarioWithCG((AllavoMapSpaceKind)record.space_kind, record.space_effect);
            // 解放状態に合わせて画像取得
            AllavoMapSpriteManager.Instance.LoadIcon((AllavoMapSpaceKind)_record.space_kind, _record.space_effect, isUnlock, hasScenarioWithCG, (Sprite sprite) =>
            {
                // This runs when the icon load finishes, which may be after UpdateInfo has
                // returned.
                _nodeImage.sprite = sprite;
                // スキルの場合は紫枠を表示する
                AllavoMapSpriteManager.Instance.AddOutlineToSkill((AllavoMapSpaceKind)_record.space_kind, _record.space_effect, _nodeImage.gameObject);
            });

            // マテリアルの情報取得
            _titleText.text = AllavoMapDetail.GetSpaceKindTitle((AllavoMapSpaceKind)record.space_kind, record.space_effect);
            // The detail text also uses the record's character id.
            _detailText.text = AllavoMapDetail.GetSpaceKindDetailCostume((AllavoMapSpaceKind)record.space_kind, record.space_effect, record.chara_id);
            _consumeMPText.SetText("消費EMP {0}", record.consume_emp);

            // 選択可能なノード
            bool isSelectable = GlobalData.Instance.EventMapList.IsSelectableNode(record);
            // 解放条件ストーリーのチェック
            _isUnlockStory = AllavoMapCondition.CheckStory(_record.unlock_condition_story);
            // Must follow the assignment of _isUnlockStory.
            this.ShowUnlockConditionStory();

            // 解放しているか
            if (isUnlock)
            {
                // An unlocked node costs nothing further, so the EMP cost and its icon are hidden.
                _consumeMPText.gameObject.SetActive(false);
                _mpImage.gameObject.SetActive(false);

                // シナリオ再生か開放済みか
                if (_record.space_kind == (int)AllavoMapSpaceKind.LabyrinthEvent) {
                    _unlockButton.interactable = true;
                    _unlockButtonText.text = "シナリオ再生";
                }
                else
                {
                    _unlockButton.interactable = false;
                    _unlockButtonText.text = "開放済み";
                }
            }
            else
            {
                _consumeMPText.gameObject.SetActive(true);
                _mpImage.gameObject.SetActive(true);
                _unlockButtonText.text = "開放する";

                // Example: a locked node that is selectable but whose story condition is unmet
                // shows "開放する" with the button disabled.
                if (isSelectable && _isUnlockStory)
                {
                    _unlockButton.interactable = true;
                }
                else
                {
                    _unlockButton.interactable = false;
                }
            }

            // マテリアルボタン下警告表示
            if(isSelectable)
            {
                // The warning depends only on selectability, so it also appears on unlocked nodes
                // that are not selectable.
                _warningText.gameObject.SetActive(false);
            }
            else
            {
                _warningText.gameObject.SetActive(true);
            }
        }

        // 解放条件ストーリー表示
        void ShowUnlockConditionStory()
        {
            // -1 shows "Coming Soon!" as unmet, 0 hides the condition, and any other value shows
            // that story's detail text with its met state.
            if(_record.unlock_condition_story == -1)
            {
                _allavoMapUnlockConditionStory.UpdateUnlockCondition(false, "Coming Soon!");
            }
            else if (_record.unlock_condition_story == 0)
            {
                _allavoMapUnlockConditionStory.gameObject.SetActive(false);  // 0が入っていたら非表示のデータ
            }
            else
            {
                var detailText = AllavoMapCondition.GetStoryDetailText(_record.unlock_condition_story);
                _allavoMapUnlockConditionStory.UpdateUnlockCondition(_isUnlockStory, detailText);
            }
        }

        // マテリアルボタン押下
        public void OnClickUnlockButton()
        {
            AudioManager.Instance.PlaySE((int)AudioGlobalData.UI_SE.COMMON_OPEN);

            // The unlock state is read again at click time rather than reusing the one from
            // UpdateInfo.
            bool isUnlock = GlobalData.Instance.EventMapList.isUnlockNode(_record);
            // マテリアル開放済みならシナリオ再生、未開放ならマテリアル開放
            if (isUnlock)
            {
                if (_record.space_kind == (int)AllavoMapSpaceKind.LabyrinthEvent)
                {
                    // space_effect is parsed as the scenario id; int.Parse throws FormatException
                    // on a non-numeric value.
                    _eventMapScene.PlayScenario(int.Parse(_record.space_effect));
                    return;
                }
            }
            else
            {
                // 消費mpチェック
                if (!GlobalData.Instance.EventMapPoint.HasEMP(_record.consume_emp))
                {
                    // Only locked nodes are checked against the EMP they consume.
                    _eventMapScene.ShowNotEnoughEMPPopUp();
                    return;
                }
            }

            // A locked node that passes the EMP check reaches here; the scene receives the
            // character id and the node's depth and height indices.
            _eventMapScene.RequestEventMapOpenAPI(_record.chara_id, _record.depth_index, _record.height_index);
        }
    }
}
