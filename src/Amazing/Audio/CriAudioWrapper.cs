/*
 * Wraps a handful of CriAtomEx calls behind one shared instance. A caller sets the folder,
 * registers the acf from it, then loads cue sheets and creates players. The folder stored by
 * SetDirectoryPath is read only by EntryAcf; LoadCueSheet takes its own folder argument.
 */
using System.IO;
using UnityEngine;

namespace Amazing.Audio
{
    // CRI ADX2 の呼び出しをまとめたクラス
    public class CriAudioWrapper : Singleton<CriAudioWrapper>
    {
        private string _directoryPath = string.Empty;

        // acf のあるフォルダ
        public void SetDirectoryPath(string path)
        {
            _directoryPath = path;
        }

        // 全体設定ファイル(acf)の登録
        public void EntryAcf(string acfName)
        {
            // With an empty folder the result is just the file name, because Path.Combine drops an
            // empty first part.
            string path = Path.Combine(_directoryPath, acfName + ".acf");
            // A failed registration is only logged and the call returns normally, with nothing
            // thrown.
            if (!CriAtomEx.RegisterAcf(null, path))
            {
                Debug.LogError("CriAudioWrapper: acf not found " + path);
            }
        }

        // キューシートの読み込み。ストリーミング再生用は awb があれば使う(無ければメモリ再生)
        public CriAtomExAcb LoadCueSheet(string directoryPath, string cueSheetName, bool isStreaming)
        {
            string acbPath = Path.Combine(directoryPath, cueSheetName + ".acb");
            string awbPath = Path.Combine(directoryPath, cueSheetName + ".awb");
            // Both conditions must hold, so a missing awb with isStreaming true also passes null.
            return CriAtomExAcb.LoadAcbFile(null, acbPath, isStreaming && File.Exists(awbPath) ? awbPath : null);
        }

        // フェード可能なプレイヤーの作成
        public CriAtomExPlayer CreatePlayer()
        {
            CriAtomExPlayer player = new CriAtomExPlayer();
            player.AttachFader();
            return player;
        }

        public void SetCategoryVolume(AudioTypeEnum type, float volume)
        {
            // The enum member name is used as the category name, so renaming a member of
            // AudioTypeEnum changes which category is addressed.
            CriAtomExCategory.SetVolume(type.ToString(), volume);
        }
    }
}
