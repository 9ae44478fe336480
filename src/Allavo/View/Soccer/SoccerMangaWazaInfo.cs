/*
 * Stores a voice ID derived from a costume ID and plays sound effects or that voice through the
 * shared audio manager. Setup must run before OnPlayVoice; until then the ID is 0 and nothing
 * plays.
 */
using UnityEngine;
using Amazing;
using Amazing.Unity;

using Allavo.Core;

namespace Allavo.View.Soccer
{
	/// <summary>
	/// 必殺技演出に含まれソシャゲサッカー用マンガの必殺技を動かすための情報
	/// </summary>
	public class SoccerMangaWazaInfo : MonoBehaviour
	{
		int _voiceId;

		/// <summary>
		/// 設定
		/// </summary>
		/// <param name="costumeId">駆動するマンガの衣装ID</param>
		public void Setup(int costumeId)
		{
			var tempId = costumeId % 100;
			var tempCId = (costumeId / 100) % 100;
			var tempPId = costumeId / 10000;
			// Splits the costume ID into its last two digits, the two before them, and the rest.
			// For example, 1020304 gives 4, 3 and 102, so the voice ID is 4 + 300 + 130000 +
			// 102000000 = 102130304.
			_voiceId = tempId + tempCId * 100 + 130000 + tempPId * 1000000;
		}

		public void OnPlaySe(int no)
		{
            StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadSE(no, true,null));
        }

        public void OnPlayVoice()
        {
            if (_voiceId == 0)
            {
                return;
            }

            StartCoroutine(SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadVOICE(_voiceId, true, null));
        }
	}
}
