/*
 * Keeps a list of voice ids and answers, by a linear search, whether a given id is among them. The
 * constructor adds every given id, repeats included, while UpdateVoiceIds adds only ids not yet
 * held and ignores a null array.
 */
using System.Collections.Generic;
using Allavo.Data.Master;
using Allavo.Domain.Core;

namespace Allavo.Domain.Voice
{
    /// ボイスリストクラス
    public class VoiceList
    {
        /// コンストラクタ
        public VoiceList(int[] voiceIds)
        {
            _voiceList = new List<Voice>();

            for (var i = 0; i < voiceIds.Length; i++)
            {
                var voice = new Voice(voiceIds[i]);
                _voiceList.Add(voice);
            }
        }

        /// ボイス更新
        public void UpdateVoiceIds(int[] voiceIds)
        {
            if (voiceIds == null)
            {
                return;
            }

            for (var i = 0; i < voiceIds.Length; i++)
            {
                // A repeated id within one call is added once, because the first copy is already
                // in the list when the second one is checked.
                if (!IsReleaseVoice(voiceIds[i]))
                {
                    var voice = new Voice(voiceIds[i]);
                    _voiceList.Add(voice);
                }
            }
        }

        /// ボイス解放チェック
        public bool IsReleaseVoice(int voiceId)
        {
            for (var i = 0; i < _voiceList.Count; i++)
            {
                if (_voiceList[i].VoiceId == voiceId)
                {
                    return true;
                }
            }

            return false;
        }

        // 保持ボイスリスト
        List<Voice> _voiceList;
    }
}
