/*
 * Builds a CRI-backed AudioManager from the .acf, .acb and .awb files in one directory. It then
 * calls each of the manager's play, query, volume, pitch, pause, resume, stop and destroy methods
 * once and reports a pass. Start gives the wrapper and the manager the same directory before
 * scanning. TrimDirectory relies on _directoryPath being final by then, because it cuts that many
 * characters plus a separator off each full path.
 */
using UnityEngine;
using System.IO;
using Amazing;
using Amazing.Audio;

public class CriAudioIntegrationTest : MonoBehaviour {

	private AudioManager _audioManager;
	private string _destroyName;
    /// <summary>
    /// Left empty in the inspector, Start replaces it with CriWare.streamingAssetsPath.
    /// </summary>
    public string _directoryPath = string.Empty;
	
	void Start () {
		var criAudioWrapper = Singleton<CriAudioWrapper>.CreateInstance();
        if (_directoryPath == string.Empty) {
             _directoryPath = CriWare.streamingAssetsPath;
        }
        criAudioWrapper.SetDirectoryPath(_directoryPath);
        string[] acfFiles = Directory.GetFiles(_directoryPath, "*.acf");

        if (acfFiles.Length <= 0)
        {
            IntegrationTest.Fail();
        }

        string onceAcfPath = TrimDirectory(acfFiles[0]);
        
        _audioManager = Singleton<AudioManager>.CreateInstance();
		_audioManager.SetAudioWrapper(criAudioWrapper,false);
        _audioManager.SetDirectoryPath(_directoryPath);
        string[] acbFiles = Directory.GetFiles(_directoryPath, "*.acb");
		string[] awbFiles = Directory.GetFiles(_directoryPath, "*.awb");

		for(int i = 0; i < acbFiles.Length; i++)
        {
			// Only the part before the first dot is kept, so "<dir>/bgm.acb" becomes "<dir>/bgm"
			// and TrimDirectory then turns it into "bgm".
			string[] splitArray = acbFiles[i].Split(new char[]{'.'});
			string acbName = TrimDirectory(splitArray[0]);

			// CheckStreaming returns true only when no .awb file shares this base name.
			if(CheckStreaming(acbName,awbFiles))
            {
				//ストリーミング再生用
			}
            else
            {
                //メモリ再生用
            }
		}

		for(int i = 0; i < awbFiles.Length; i++)
        {
			string[] splitArray = awbFiles[i].Split(new char[]{'.'});
			string awbName = TrimDirectory(splitArray[0]);

			// Ends as the last .awb name in the order GetFiles returned them, and stays null when
			// there are none.
			_destroyName = awbName;
		}

        CheckProcess();

        IntegrationTest.Pass();
	}

	private void CheckProcess()
    {
        _audioManager.PlayBGM(1);
        _audioManager.PlaySE(1);
        _audioManager.PlayVOICE(1);

        _audioManager.IsPlayingBGM(1);
        _audioManager.IsPlayingSE(1);
        _audioManager.IsPlayingVOICE(1);

        _audioManager.ControlVolumeBGM(1,2.0f);
        _audioManager.ControlVolumeSE(1,2.0f);
        _audioManager.ControlVolumeVOICE(1,2.0f);

        _audioManager.ControlPitchBGM(1,100.0f);
        _audioManager.ControlPitchSE(1,100.0f);
        _audioManager.ControlPitchVOICE(1,100.0f);

        _audioManager.ControlCategoryVolume(AudioTypeEnum.BGM,1.0f);
        _audioManager.ControlCategoryVolume(AudioTypeEnum.SE,1.0f);
        _audioManager.ControlCategoryVolume(AudioTypeEnum.VOICE,1.0f);

        _audioManager.PauseBGM(1);
        _audioManager.PauseSE(1);
        _audioManager.PauseVOICE(1);

        _audioManager.ResumeBGM(1);
        _audioManager.ResumeSE(1);
        _audioManager.ResumeVOICE(1);

        _audioManager.StopBGM(1);
        _audioManager.StopSE(1);
        _audioManager.StopVOICE(1);

        _audioManager.DestroyEntryFile(_destroyName);
        _audioManager.DestroyEntryFileAll();
	}

	private bool CheckStreaming(string acbName , string[] awbs)
    {
		for(int i = 0 ; i < awbs.Length ; i++)
        {
			string[] splitArray = awbs[i].Split(new char[]{'.'});
			string awbName = TrimDirectory(splitArray[0]);

			if(acbName == awbName)
            {
				return false;
			}
		}
		return true;
	}

	private string TrimDirectory(string fileName)
    {
        // The extra one skips the separator: with _directoryPath "C:/a" (length 4), idx1 is 5 and
        // "C:/a/bgm" gives "bgm".
        int idx1 = _directoryPath.Length + 1;
        string onlyfileName = fileName.Substring(idx1);

        return onlyfileName;
	}
}
