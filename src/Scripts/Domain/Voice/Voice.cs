/*
 * Holds a single voice id, set by the constructor through UpdateVoiceId and replaceable later by
 * the same method.
 */
using Allavo.Domain.Core;

namespace Allavo.Domain.Voice
{
    /// ボイスクラス
    public class Voice
    {
        /// コンストラクタ
        public Voice(int voiceId)
        {
            UpdateVoiceId(voiceId);
        }

        /// ボイスID
        public int VoiceId { get; private set; }

        /// ボイス更新
        public void UpdateVoiceId(int voiceId)
        {
            VoiceId = voiceId;
        }
    }
}
