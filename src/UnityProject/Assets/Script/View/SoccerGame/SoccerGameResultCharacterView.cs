/*
 * Runs the team's result screen after a match. Initialize reads the stored result, creates one
 * panel per character, and registers learned costume techniques and reward items in their popups.
 * It also builds the bond map popup when the result lists map characters or costumes. The caller
 * then waits on IsCharacterReady until each panel has called CountingReady, and runs
 * StartCharacterResult, which shows the bond panel unless the match was lost. After that it calls
 * UpdateResultCharacterDisplay each frame until every panel finishes, which enables the end and
 * practice buttons. SetCloseCallback links the reward popup's close to the map popup, if there is
 * one, and then to the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Amazing;
using Allavo.Core;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Domain.Gadget;
using Allavo.Domain.Soccer;
using Allavo.Domain.SoccerGame;
using Allavo.View.Common;
using Allavo.View.Gadget;
using Allavo.View.Practice;
using Allavo.View.AllavoMap;

namespace Allavo.View.SoccerGame
{
	/// <summary>
	/// サッカーゲーム結果.
	/// ・スキル獲得
	/// ・コスチュームレベルアップ
	/// ・キズナ
	/// ・キズナマップ解放チェック
	/// </summary>
	public class SoccerGameResultCharacterView : ViewMonoBehaviour
	{
		#region 内部メンバ

		/// <summary>
		/// アイコン、スキル、まんがのキャラクタープレハブ2
		/// </summary>
		[SerializeField]
		private SoccerGameResultCharacter _resultCharacterPrefab;

		/// <summary>
		/// 絆を出力するタグ.
		/// </summary>
		[SerializeField]
		private BandInfoBar _bandInfobar;

		[SerializeField]
		private CostumeWazaUseLvPopUpControl _costumeWazaLvUpController;

		/// <summary>
		/// キズナ結果の表示.
		/// </summary>
		[SerializeField]
		private PracticeStatusAllavoResultView _practicesStatusAllavoResultView;

		/// <summary>
		/// 報酬取得ポップアップ.
		/// </summary>
		[SerializeField]
		private ResultGetObjectPopUpWindowView _resultGetPopUpView;

		/// <summary>
		/// 各キャラクターを配置する画像.
		/// </summary>
		[SerializeField]
		private GameObject _resultTeam;

		/// <summary>
		/// リーダーアイコン.
		/// </summary>
		[SerializeField]
		private GameObject _leaderIcon;

		/// <summary>
		/// まんがが出ているコンテンツのオブジェクト.
		/// </summary>
		[SerializeField]
		private GameObject _panelAllavoResult;

		/// <summary>
		/// 特訓へ行くボタン.
		/// </summary>
		[SerializeField]
		private Button _practiceButton;

		/// <summary>
		/// 試合を終わるボタン.
		/// </summary>
		[SerializeField]
		private Button _soccerEndButton;

		/// <summary>
		/// キズナ結果の次へボタン.
		/// </summary>
		[SerializeField]
		private Button _buttonAllavoResultNext;

		/// <summary>
		/// キズナマップ自動展開ポップアップ.
		/// </summary>
		[SerializeField]
		private GameObject _allavoMapAutoOpenPopUpWindowPrefab;

		#endregion

		#region 内部変数

		/// <summary>
		/// 結果データ
		/// </summary>
		private SoccerGameEnd _soccerResultData;

		/// <summary>
		/// 結果にでるキャラクター.
		/// </summary>
		private List<SoccerGameResultCharacter> _resultCharacters;

		/// <summary>
		/// 表示に必要なキャラクター.
		/// </summary>
		private List<int> _mangaCharaIdList;

		/// <summary>
		/// キズナマップのポップアップ.
		/// </summary>
		private AllavoMapAutoOpenPopUpWindow _allavoMapAutoOpenPopUpWindow;

		/// <summary>
		/// レベルアップアニメーションがループしているかのフラグ.
		/// </summary>
		private bool _isCharaResultStart;

		/// <summary>
		/// レベルアップアニメーションが終わったかのフラグ.
		/// </summary>
		private bool _isCharaLvUpEnd;

		/// <summary>
		/// カウント.
		/// </summary>
		private int _resultCounter;

		/// <summary>
		/// 待機用のカウント.
		/// </summary>
		private int _resultWaitCounter;

		/// <summary>
		/// 準備が完了したキャラクターの数.
		/// </summary>
		private int _readyCounter;

		#endregion

		#region 公開関数

		/// <summary>
		/// 初期化関数
		/// </summary>
		public void Initialize()
		{
			// 全ての結果
			_soccerResultData = Singleton<GlobalSoccerGameEnd>.Instance.SoccerResultData;
			// The bond panel stays hidden until StartCharacterResult shows it, and both buttons
			// stay disabled until UpdateResultCharacterDisplay finds every panel finished.
			_panelAllavoResult.SetActive(false);
			_practiceButton.gameObject.SetActive(true);

			_practiceButton.interactable = false;
			_soccerEndButton.interactable = false;

			// キャラクターの初期化
			_resultCharacters = new List<SoccerGameResultCharacter>();

			// 敗北以外は特訓ボタンを隠す
			if (_soccerResultData.GameResult != 0)
			{
				// Any GameResult other than 0 removes the practice button; with 0 it stays visible
				// but disabled until the panels finish.
				_practiceButton.gameObject.SetActive(false);
			}

			// 覚えた技の登録(コスチュームワザ)
			_costumeWazaLvUpController.gameObject.SetActive(true);
			// Each character ID that learned a technique is entered into the popup, which is shown
			// only after the level animations end.
			for (var i = 0; i < _soccerResultData.ReleaseWazaCharaIdList.Count; i++)
			{
				_costumeWazaLvUpController.Entry(_soccerResultData.ReleaseWazaCharaIdList[i]);
			}

			// キャラクター初期化.
			InitializeCharactersObject();

			// キズナを表示するキャラクター
			_mangaCharaIdList = _soccerResultData.PlayCharaIdList;

			// 追加で広げる
			_bandInfobar.SetInfoText("ふたりのキズナが" + _soccerResultData.AddCharaAllavo + "深まった！");

			// ポップアップの初期化
			_resultGetPopUpView.Init();

			// 閉じるボタンの文字書き換えはここだよ.
			_resultGetPopUpView.SetCloseButtonText("試合結果をおわる", 20);

			// 報酬アイテムの登録
			for (int i = 0; i < _soccerResultData.AddRewardList.Count; i++)
			{
				RewardObject localData = _soccerResultData.AddRewardList [i];
				_resultGetPopUpView.Add(localData.objectType, localData.objectId, localData.objectNum);
			}

			// 追加したアイテムがあるかで見る
			var description = string.Empty;
			// The description text depends on whether any reward was actually added to the popup.
			if (_resultGetPopUpView.IsAddedObject)
			{
				description = "以下のものを取得しました　(所持数が限界を超えた場合ポストに送られます)";
			}
			else
			{
				description = "取得した報酬はありません";
			}

			_resultGetPopUpView.SetPostData(this, description);
			// The reward popup stays hidden until SetCloseCallback calls UpdatePopUp.
			_resultGetPopUpView.gameObject.SetActive(false);

			// キズナマップ関係
			if (0 < _soccerResultData.AllavoMapCharas.Length || 0 < _soccerResultData.AllavoMapCostumes.Length)
			{
				// Created only when the result includes bond map characters or costumes;
				// SetCloseCallback checks this field for null to decide whether to chain it.
				_allavoMapAutoOpenPopUpWindow = Amazing.UIUtil.Instantiate<AllavoMapAutoOpenPopUpWindow>(_allavoMapAutoOpenPopUpWindowPrefab, transform.parent.transform, false);
				_allavoMapAutoOpenPopUpWindow.Init();
			}
		}

		/// <summary>
		/// キャラクターの初期化の完了を確認するメソッド.
		/// </summary>
		/// <returns>The character ready.</returns>
		public IEnumerator IsCharacterReady()
		{
			// Yields every frame until each panel has called CountingReady.
			while (_readyCounter < _resultCharacters.Count)
			{
				yield return false;
			}

			// If techniques were entered, it then also waits for the technique popup to finish
			// loading.
			if (_costumeWazaLvUpController.IsEntry)
			{
				while (!_costumeWazaLvUpController.IsLoadEnd)
				{
					yield return false;
				}
			}
		}

		/// <summary>
		/// キャラクターの準備完了を数えます.
		/// </summary>
		public void CountingReady()
		{
			_readyCounter++;
		}

		/// <summary>
		/// 開始
		/// </summary>
		public IEnumerator StartCharacterResult()
		{
			// 結果を受け取る
			int gameResultValue = _soccerResultData.GameResult;

			// 敗北の場合スキップ
			if (gameResultValue == (int)TeamBattle.BattleResultDetail.LOSE)
			{
				// On a loss, the bond panel is skipped and the per-frame update is enabled at
				// once.
				_isCharaResultStart = true;
				yield break;
			}

			// 一人もいない場合、終了
			if (_mangaCharaIdList.Count > 0)
			{
				// 先に表示.
				_practicesStatusAllavoResultView.DisplaySoccerResult(_mangaCharaIdList);
				_bandInfobar.ShowBandInfoBar();

				// キズナ結果波紋エフェクト終了フラグ
				var allavoResultEndFlag = false;

				_panelAllavoResult.SetActive(true);
				// Clicking Next sets a flag captured by this coroutine, and the loop below waits
				// on that flag.
				_buttonAllavoResultNext.onClick.AddListener(() =>
				{
					// SE.
					Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE(1);

					allavoResultEndFlag = true;
				});

				// 終了フラグが立つまでまつ
				while (!allavoResultEndFlag)
				{
					yield return null;
				}
			}

			// Reached whether or not any characters were listed, so the bond panel is hidden and
			// the per-frame update enabled in both cases.
			_panelAllavoResult.SetActive(false);
			_practicesStatusAllavoResultView.Hide();
			_isCharaResultStart = true;
		}

		/// <summary>
		/// リザルトのキャラクターを更新する.
		/// </summary>
		public void UpdateResultCharacterDisplay()
		{
			// Does nothing until StartCharacterResult has finished, and nothing again once every
			// panel is done.
			if (!_isCharaResultStart)
			{
				return;
			}

			if (!_isCharaLvUpEnd)
			{
				// Both counts are rebuilt from zero each frame: how many panels report finished
				// and how many are holding their scroll.
				_resultCounter = 0;
				_resultWaitCounter = 0;

				// 表示済み番号が最大数かどうか
				for (var resultCounter = 0; resultCounter < _resultCharacters.Count; resultCounter++)
				{
					_resultCounter += _resultCharacters[resultCounter].UpdateCharacter() ? 1 : 0;
					_resultWaitCounter += _resultCharacters[resultCounter].IsWaiting() ? 1 : 0;
				}

				// Scrolls are released only when every panel is waiting, which keeps the panels
				// moving in step; with no panels, both checks pass at once.
				if (_resultWaitCounter >= _resultCharacters.Count)
				{
					for (var resultCounter = 0; resultCounter < _resultCharacters.Count; resultCounter++)
					{
						_resultCharacters[resultCounter].StartScroll();
					}
				}

				if (_resultCounter >= _resultCharacters.Count)
				{
					if (_costumeWazaLvUpController.IsEntry)
					{
						_costumeWazaLvUpController.ShowPopUp();
					}

					// 試合終了ボタンと特訓ボタンを表示
					_soccerEndButton.interactable = true;
					_practiceButton.interactable = true;
					_isCharaLvUpEnd = true;
				}
			}
		}

		/// <summary>
		/// 報酬画面終了ボタンを押した時のコールバックを設定します
		/// </summary>
		public void SetCloseCallback(Action callback)
		{
			if (_allavoMapAutoOpenPopUpWindow != null)
			{
				// With a map popup, closing the reward popup fills and shows the map popup, and
				// the caller's callback runs only when the map popup closes. The map button sets
				// the displayed story ID to -1 and clears the new-story flag.
				_resultGetPopUpView.SetCloseOnClickCallback(() =>
				{
					_allavoMapAutoOpenPopUpWindow.SetOnClickAllavoMapButtonCallback(() => 
					{
						GlobalData.Instance.StoryUser.SetDisplayStoryId(-1);
  						GlobalData.Instance.StoryUser.SetNewStoryFlag(false);
					});
					_allavoMapAutoOpenPopUpWindow.CreateAllavoMapChara(_soccerResultData.AllavoMapCharas);
					_allavoMapAutoOpenPopUpWindow.CreateAllavoMapCostume(_soccerResultData.AllavoMapCostumes);
					_allavoMapAutoOpenPopUpWindow.SetCloseOnClickCallback(() =>
					{
						callback();
					});
					_allavoMapAutoOpenPopUpWindow.Show();
				});
				_resultGetPopUpView.UpdatePopUp(true);
			}
			else
			{
				// Without a map popup, closing the reward popup runs the callback directly.
				_resultGetPopUpView.SetCloseOnClickCallback(() =>
				{
					callback();
				});
				_resultGetPopUpView.UpdatePopUp(true);
			}
		}

		#endregion

		#region 内部関数
		/// <summary>
		/// キャラクター達の生成
		/// </summary>
		private void InitializeCharactersObject()
		{
			for (var teamCharacterCount = 0; teamCharacterCount < _soccerResultData.ResultCharacters.Count; teamCharacterCount++)
			{
				var result = _soccerResultData.ResultCharacters[teamCharacterCount];

				// Each panel is parented without keeping its world position, so it lays out under
				// the team container; Initialize then starts its loading coroutine.
				var gameResultChara = Instantiate<SoccerGameResultCharacter>(_resultCharacterPrefab);
				gameResultChara.transform.SetParent(_resultTeam.transform, false);
				gameResultChara.Initialize(result, this);
				_resultCharacters.Add(gameResultChara);

				// リーダーアイコンの設定
				if (result.CharaId == _soccerResultData.SoccerPlayingTeam.LeaderCharaId)
				{
					// The single leader icon moves under the panel whose character ID matches the
					// team leader; if several matched, it would end up under the last one.
					_leaderIcon.transform.SetParent(gameResultChara.transform, false);
					_leaderIcon.SetActive(true);
				}
			}
		}
		#endregion
	}
}
