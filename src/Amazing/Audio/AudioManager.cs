/*
 * Plays BGM, SE and voice cues through a CRI wrapper. Entry* loads cue sheets into _cueSheets, and
 * SetAudioWrapper has to run first because loading and player creation go through _wrapper;
 * SetDirectoryPath picks the folder. Each audio type keeps its players in an ObjectDictionary
 * keyed by cue id. Play finds the newest sheet holding the id, reuses or creates that id's player,
 * binds the cue, and can poll it from a caller's coroutine to fire a completion callback.
 * Destroying entries disposes the players bound to those sheets before the sheets themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Amazing.Audio
{
    // BGM / SE / VOICE の再生管理。キュー ID ごとにプレイヤーを持つ
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// Named cue IDs for callers; Play takes plain ints, so nothing ties these numbers to a
        /// loaded sheet.
        /// </summary>
        public static class SE
        {
            public const int SELECT = 1;
            public const int CANCEL = 2;
            public const int PUT_ON = 3;
        }

        public static class SeId
        {
            public const int CHANGE_DIRECTION = 1;
            public const int COLOR_CHANGE = 2;
        }

        public static class SENames
        {
            public const int Decide = 1;
            public const int Decide2 = 2;
            public const int NodeOpen = 3;
        }

        public static class BGMName
        {
            public const int AllavoMap = 1;
        }

        /// <summary>
        /// A loaded cue sheet; Type stays null when it cannot be read from the folder name, and
        /// such sheets match every type in FindCueSheet.
        /// </summary>
        private class CueSheet
        {
            public string Name;
            public CriAtomExAcb Acb;
            public AudioTypeEnum? Type;
        }

        /// <summary>
        /// Sheet is the sheet last bound by Play; DestroyEntry uses it to find the players to
        /// dispose.
        /// </summary>
        private class AudioPlayer
        {
            public CriAtomExPlayer Player;
            public CueSheet Sheet;
        }

        private CriAudioWrapper _wrapper;
        private bool _isTypeDirectory;
        private string _directoryPath = string.Empty;
        private List<CueSheet> _cueSheets = new List<CueSheet>();
        /// <summary>
        /// The constructor adds one entry per AudioTypeEnum value, so indexing _players by any type
        /// finds a dictionary.
        /// </summary>
        private Dictionary<AudioTypeEnum, ObjectDictionary<AudioPlayer>> _players = new Dictionary<AudioTypeEnum, ObjectDictionary<AudioPlayer>>();

        public AudioManager()
        {
            foreach (AudioTypeEnum type in Enum.GetValues(typeof(AudioTypeEnum)))
            {
                _players.Add(type, new ObjectDictionary<AudioPlayer>(null));
            }
        }

        // isTypeDirectory: キューシートのフォルダ名(bgm/se/voice)が種類を表す
        public void SetAudioWrapper(CriAudioWrapper wrapper, bool isTypeDirectory)
        {
            _wrapper = wrapper;
            _isTypeDirectory = isTypeDirectory;
        }

        // acb/awb のあるフォルダ
        public void SetDirectoryPath(string path)
        {
            _directoryPath = path;
        }

        //=============================================================
        public void EntrySoundFile(string cueSheetName)
        {
            Entry(cueSheetName, false);
        }

        public void EntryStreamingSoundFile(string cueSheetName)
        {
            Entry(cueSheetName, true);
        }

        public void DestroyEntryFile(string cueSheetName)
        {
            DestroyEntry(_cueSheets.FindAll(s => s.Name == cueSheetName));
        }

        public void DestroyEntryType(AudioTypeEnum type)
        {
            // A null Type never equals a given type, so untyped sheets survive this call.
            DestroyEntry(_cueSheets.FindAll(s => s.Type == type));
        }

        public void DestroyEntryFileAll()
        {
            // Passes a copy because DestroyEntry removes from _cueSheets while looping over its
            // argument; looping over _cueSheets itself would throw InvalidOperationException.
            DestroyEntry(new List<CueSheet>(_cueSheets));
        }

        public bool IsEntryVOICE(int id)
        {
            // True when some VOICE or untyped sheet contains the id; nothing is loaded or played.
            return FindCueSheet(AudioTypeEnum.VOICE, id) != null;
        }

        //=============================================================
        public void PlayBGM(int id)
        {
            // BGM and VOICE pass isStopSame true, so a player already made for the id is stopped
            // before restarting; the plain SE overloads pass false.
            Play(AudioTypeEnum.BGM, id, true);
        }

        public void PlayBGM(int id, MonoBehaviour belong, Action callback)
        {
            Play(AudioTypeEnum.BGM, id, true, 0, 0, belong, callback);
        }

        public void PlaySE(int id)
        {
            Play(AudioTypeEnum.SE, id, false);
        }

        public void PlaySE(int id, MonoBehaviour belong, Action callback)
        {
            Play(AudioTypeEnum.SE, id, false, 0, 0, belong, callback);
        }

        // isStopSame: 同じ SE を止めてから鳴らす / startTime: 開始位置(秒) / fadeInTime: フェードイン(ミリ秒)
        public void PlaySE(int id, bool isStopSame, float startTime, int fadeInTime)
        {
            // Seconds become milliseconds with truncation: 1.5 gives 1500, and 0.0015 gives 1.
            Play(AudioTypeEnum.SE, id, isStopSame, (long)(startTime * 1000), fadeInTime);
        }

        public void PlayVOICE(int id)
        {
            Play(AudioTypeEnum.VOICE, id, true);
        }

        public void PlayVOICE(int id, MonoBehaviour belong, Action callback)
        {
            Play(AudioTypeEnum.VOICE, id, true, 0, 0, belong, callback);
        }

        // キャラ ID と定義文字列を繋げた番号のボイス
        public void PlayVOICE(int charaId, string define, MonoBehaviour belong, Action callback)
        {
            // The text is concatenated, then parsed: charaId 12 and define "005" give 12005. A
            // define with non-digits throws FormatException, and a result above int.MaxValue
            // throws OverflowException.
            PlayVOICE(int.Parse(string.Format("{0}{1}", charaId, define)), belong, callback);
        }

        public void SetFadeInBGM(int id, int fadeInTime)
        {
            Play(AudioTypeEnum.BGM, id, true, 0, fadeInTime);
        }

        public void SetFadeOutBGM(int id, int fadeOutTime)
        {
            AudioPlayer audioPlayer = _players[AudioTypeEnum.BGM].GetValue(id);
            // An id never played has no player, so nothing happens.
            if (audioPlayer == null) return;
            audioPlayer.Player.SetFadeOutTime(fadeOutTime);
            audioPlayer.Player.Stop();
        }

        public void StopBGM(int id) { Stop(AudioTypeEnum.BGM, id); }
        public void StopSE(int id) { Stop(AudioTypeEnum.SE, id); }
        public void StopVOICE(int id) { Stop(AudioTypeEnum.VOICE, id); }

        public void StopAllBGM() { StopAll(AudioTypeEnum.BGM); }
        public void StopAllSE() { StopAll(AudioTypeEnum.SE); }
        public void StopAllVOICE() { StopAll(AudioTypeEnum.VOICE); }

        public void PauseBGM(int id) { Pause(AudioTypeEnum.BGM, id, true); }
        public void PauseSE(int id) { Pause(AudioTypeEnum.SE, id, true); }
        public void PauseVOICE(int id) { Pause(AudioTypeEnum.VOICE, id, true); }

        public void ResumeBGM(int id) { Pause(AudioTypeEnum.BGM, id, false); }
        public void ResumeSE(int id) { Pause(AudioTypeEnum.SE, id, false); }
        public void ResumeVOICE(int id) { Pause(AudioTypeEnum.VOICE, id, false); }

        /// <summary>
        /// Only Status.Playing counts, whereas WaitPlayEnd also keeps waiting during Prep.
        /// </summary>
        public bool IsPlayingBGM(int id) { return IsPlaying(_players[AudioTypeEnum.BGM].GetValue(id)); }
        public bool IsPlayingSE(int id) { return IsPlaying(_players[AudioTypeEnum.SE].GetValue(id)); }
        public bool IsPlayingVOICE(int id) { return IsPlaying(_players[AudioTypeEnum.VOICE].GetValue(id)); }

        public bool IsPlayingAllBGM()
        {
            foreach (AudioPlayer audioPlayer in _players[AudioTypeEnum.BGM].ObjctDictionary.Values)
            {
                if (IsPlaying(audioPlayer)) return true;
            }
            return false;
        }

        // 音量 (0～1)
        public void ControlVolumeBGM(int id, float volume) { Control(AudioTypeEnum.BGM, id, p => p.SetVolume(volume)); }
        /// <summary>
        /// Control only acts on ids that already have a player, so setting volume or pitch before
        /// the first Play does nothing.
        /// </summary>
        public void ControlVolumeSE(int id, float volume) { Control(AudioTypeEnum.SE, id, p => p.SetVolume(volume)); }
        public void ControlVolumeVOICE(int id, float volume) { Control(AudioTypeEnum.VOICE, id, p => p.SetVolume(volume)); }

        // ピッチ (セント)
        public void ControlPitchBGM(int id, float pitch) { Control(AudioTypeEnum.BGM, id, p => p.SetPitch(pitch)); }
        public void ControlPitchSE(int id, float pitch) { Control(AudioTypeEnum.SE, id, p => p.SetPitch(pitch)); }
        public void ControlPitchVOICE(int id, float pitch) { Control(AudioTypeEnum.VOICE, id, p => p.SetPitch(pitch)); }

        public void ControlCategoryVolume(AudioTypeEnum type, float volume)
        {
            _wrapper.SetCategoryVolume(type, volume);
        }

        //=============================================================
        private void Entry(string cueSheetName, bool isStreaming)
        {
            // A name already registered is skipped, even if it was requested with the other
            // streaming flag.
            if (_cueSheets.Exists(s => s.Name == cueSheetName)) return;

            CriAtomExAcb acb = _wrapper.LoadCueSheet(_directoryPath, cueSheetName, isStreaming);
            // A failed load logs the combined path and registers nothing.
            if (acb == null)
            {
                Debug.LogError("AudioManager: cue sheet not found " + Path.Combine(_directoryPath, cueSheetName));
                return;
            }

            CueSheet sheet = new CueSheet { Name = cueSheetName, Acb = acb };
            AudioTypeEnum type;
            // When _isTypeDirectory is set, the type comes from the last folder of _directoryPath,
            // with trailing slashes trimmed and case ignored: "Sound/bgm/" gives "bgm" and so BGM.
            // Every sheet loaded while that directory is set gets the same type, and a folder name
            // that does not parse leaves Type null.
            if (_isTypeDirectory && Enum.TryParse(Path.GetFileName(_directoryPath.TrimEnd('/', '\\')), true, out type))
            {
                sheet.Type = type;
            }
            // Appending at the end gives this sheet priority over earlier ones in FindCueSheet.
            _cueSheets.Add(sheet);
        }

        private void DestroyEntry(List<CueSheet> sheets)
        {
            foreach (CueSheet sheet in sheets)
            {
                foreach (ObjectDictionary<AudioPlayer> players in _players.Values)
                {
                    // Keys are copied because DestroyValue changes the dictionary during the loop.
                    foreach (int id in new List<int>(players.ObjctDictionary.Keys))
                    {
                        AudioPlayer audioPlayer = players.GetValue(id);
                        if (audioPlayer.Sheet != sheet) continue;
                        audioPlayer.Player.Dispose();
                        players.DestroyValue(id);
                    }
                }
                // The sheet's data is disposed only after every player bound to it.
                sheet.Acb.Dispose();
                _cueSheets.Remove(sheet);
            }
        }

        // 後から登録したキューシートを優先する。種類不明のキューシートはどの種類でも探す
        private CueSheet FindCueSheet(AudioTypeEnum type, int id)
        {
            // Searching from the end makes the newest entry win: with sheet A, then sheet B, both
            // holding id 10, B is used.
            for (int i = _cueSheets.Count - 1; i >= 0; i--)
            {
                CueSheet sheet = _cueSheets[i];
                if ((sheet.Type == null || sheet.Type == type) && sheet.Acb.Exists(id))
                {
                    return sheet;
                }
            }
            return null;
        }

        private void Play(AudioTypeEnum type, int id, bool isStopSame, long startTime = 0, int fadeInTime = 0, MonoBehaviour belong = null, Action callback = null)
        {
            CueSheet sheet = FindCueSheet(type, id);
            if (sheet == null)
            {
                Debug.LogWarning(string.Format("AudioManager: {0} {1} is not entried", type, id));
                // A missing cue still fires the callback at once, even without belong, so waiting
                // callers continue.
                if (callback != null) callback();
                return;
            }

            ObjectDictionary<AudioPlayer> players = _players[type];
            AudioPlayer audioPlayer = players.GetValue(id);
            // One player per type and id, created on first play and reused afterwards.
            if (audioPlayer == null)
            {
                audioPlayer = new AudioPlayer { Player = _wrapper.CreatePlayer() };
                players.AddValue(id, audioPlayer);
            }
            else if (isStopSame)
            {
                audioPlayer.Player.Stop();
            }

            CriAtomExPlayer player = audioPlayer.Player;
            // Sheet is updated before binding, so DestroyEntry later finds this player under the
            // sheet it now plays.
            audioPlayer.Sheet = sheet;
            player.SetCue(sheet.Acb, id);
            // Both are set on every call, so a fade-in or offset from an earlier call does not
            // carry over.
            player.SetStartTime(startTime);
            player.SetFadeInTime(fadeInTime);
            player.Start();

            // On success the callback needs both belong and callback; with belong null it never
            // runs.
            if (callback != null && belong != null)
            {
                belong.StartCoroutine(WaitPlayEnd(player, callback));
            }
        }

        private IEnumerator WaitPlayEnd(CriAtomExPlayer player, Action callback)
        {
            // Checked once per frame until the status leaves Prep and Playing. The coroutine runs
            // on belong, so deactivating belong's GameObject or destroying belong stops it, and
            // the callback is skipped.
            while (player.GetStatus() == CriAtomExPlayer.Status.Prep || player.GetStatus() == CriAtomExPlayer.Status.Playing)
            {
                yield return null;
            }
            callback();
        }

        private void Stop(AudioTypeEnum type, int id)
        {
            AudioPlayer audioPlayer = _players[type].GetValue(id);
            if (audioPlayer != null) audioPlayer.Player.Stop();
        }

        private void StopAll(AudioTypeEnum type)
        {
            // Stops every player of the type, whatever sheet it is bound to.
            foreach (AudioPlayer audioPlayer in _players[type].ObjctDictionary.Values)
            {
                audioPlayer.Player.Stop();
            }
        }

        private void Pause(AudioTypeEnum type, int id, bool isPause)
        {
            AudioPlayer audioPlayer = _players[type].GetValue(id);
            if (audioPlayer == null) return;
            if (isPause)
            {
                audioPlayer.Player.Pause();
            }
            else
            {
                audioPlayer.Player.Resume(CriAtomEx.ResumeMode.PausedPlayback);
            }
        }

        private void Control(AudioTypeEnum type, int id, Action<CriAtomExPlayer> setter)
        {
            AudioPlayer audioPlayer = _players[type].GetValue(id);
            if (audioPlayer == null) return;
            setter(audioPlayer.Player);
            audioPlayer.Player.UpdateAll();
        }

        private static bool IsPlaying(AudioPlayer audioPlayer)
        {
            // A missing player counts as not playing.
            return audioPlayer != null && audioPlayer.Player.GetStatus() == CriAtomExPlayer.Status.Playing;
        }
    }
}
