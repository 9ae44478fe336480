/*
 * Static checks that decide whether a soccer manga condition is met. Each one reads the current
 * GlobalData: a character bond reaching a threshold, a released voice, a cleared story, or an
 * unlocked scenario.
 */
using Allavo.Domain.Voice;
using Allavo.Domain.Core;

namespace Allavo.Domain.Soccer
{
	/// <summary>
	/// サッカーマンガを出す条件.
	/// </summary>
	public static class SoccerMangaCondition
	{
		/// <summary>
		/// キャラキズナの条件をクリアしているか.
		/// </summary>
		public static bool CheckAllavoChara(int charaId, int targetCharaId, int conditionAllavo)
		{
			bool isCheck = false;
			int allavoValue = GlobalData.Instance.CharaAllavoList.GetAllavo(charaId,targetCharaId);

			// The threshold is inclusive: a bond of 50 against a condition of 50 passes.
			if ( allavoValue >= conditionAllavo ) {
				isCheck = true;
			}

			return isCheck;
		}

		/// <summary>
		/// ボイスの解放をチェックする.
		/// </summary>
		public static bool CheckVoice(int voiceId)
		{
			VoiceList voiceList = GlobalData.Instance.VoiceList;
			// Returns exactly what the voice list reports for this id.
			return voiceList.IsReleaseVoice(voiceId);
		}

		/// <summary>
		/// ストーリー条件をクリアしているか.
		/// </summary>
		public static bool CheckStory(int storyId)
		{
			bool isCheck = false;
			// The result simply follows IsClearStory; nothing else is checked.
			bool isClear = GlobalData.Instance.StoryUser.IsClearStory(storyId);

			// ストーリーをクリアしていれば条件クリア
			if (isClear) {
				isCheck = true;
			}

			return isCheck;
		}

		/// <summary>
		/// シナリオが解放されているか.
		/// </summary>
		public static bool CheckScenario(int scenarioId)
		{
			bool isCheck = GlobalData.Instance.ScenarioList.IsUnlockScenario(scenarioId);
			return isCheck;
		}
	}
}
