/*
 * Loads CRI audio cue sheets for BGM, SE and VOICE and registers them with AudioManager, looking
 * each sound number up in the cue-data master tables to find its sheet name and update hash.
 * CreateAudioManager must run first: it sets up the wrapper, the audio directory and one name list
 * per AudioTypeEnum value. Each load goes through the LoadSound coroutine, which fetches the .acb
 * file, plus the .awb for streamed BGM and VOICE, through AssetManager, polls each frame until it
 * arrives, then enters the sheet into AudioManager. _downLoadedDic tracks each sheet from request
 * to completion and blocks repeat requests, while the per-type name lists let the Destroy methods
 * release sheets by name, by type or all together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;

using Allavo.Data.Master;
using Allavo.Domain.Core;

namespace Allavo.Core
{
  public class CriAudioAssetManager : SingletonMonoBehaviour<CriAudioAssetManager>
  {
    // BGM のシート番号 (m_cuedata_bgm の number)
    public enum CriSheetId { Practice = 9, TrainingSuccess = 10 }

    private const string _audioFolder = "audio";
    private const string _bgmFolder = "bgm";
    private const string _seFolder = "se";
    private const string _voiceFolder = "voice";
    private const string _acfFileName = "allavo_cri";

    private AudioManager _audioManager;
    private AssetManager _assetManager;
    private MasterCueDataBGM _masterBGM;
    private MasterCueDataSE _masterSE;
    private MasterCueDataVOICE _masterVOICE;
    private string _localPath = string.Empty;
    /// <summary>
    /// Cue sheet names loaded per audio type. CreateAudioManager creates one list per AudioTypeEnum
    /// value, and LoadSound and DestoryAudioFromType index it directly, so they throw
    /// KeyNotFoundException before CreateAudioManager has run or after ClernUp.
    /// </summary>
    private Dictionary<AudioTypeEnum, List<string>> _cashCueSheetNameDic = new Dictionary<AudioTypeEnum, List<string>>();
    /// <summary>
    /// Keyed by cue sheet name: false while a load is running and true once the sheet is entered. A
    /// key that is merely present, with either value, stops LoadSound from requesting that sheet
    /// again.
    /// </summary>
    private Dictionary<string, bool> _downLoadedDic = new Dictionary<string, bool>();

    /// <summary>
    /// 全てのサウンドがロード済み
    /// </summary>
    public bool IsLoaded()
    {
      // An empty dictionary counts as loaded, so this returns true before any load has started and
      // right after DestoryAudioAll.
      if (_downLoadedDic.Count <= 0) return true;
      if (!_downLoadedDic.ContainsValue(false)) return true;

      return false;
    }

    /// <summary>
    /// 全リソースを破棄
    /// </summary>
    public void ClernUp()
    {
      // Runs while the per-type lists still exist; clearing the dictionary afterwards removes the
      // type keys themselves, so CreateAudioManager must run again before the next load.
      // _audioManager is kept, and the nulled masters are fetched again lazily by
      // CheckLocalInstance.
      DestoryAudioAll();
      _cashCueSheetNameDic.Clear();

      _assetManager = null;
      _masterBGM = null;
      _masterSE = null;
      _masterVOICE = null;
    }

    /// <summary>
    /// オーディオマネージャ作成
    /// </summary>
    public void CreateAudioManager(string dataFolderPath)
    {
      // Add throws ArgumentException on a key that is already present, so calling this twice
      // without a ClernUp in between fails here.
      CheckLocalInstance();

      var enumType = typeof(AudioTypeEnum);
      var names = System.Enum.GetValues(enumType);
      for (int i = 0; i < names.Length; i++)
      {
        var type = (AudioTypeEnum)names.GetValue(i);
        _cashCueSheetNameDic.Add(type, new List<string>());
      }

      // No separator is inserted, so dataFolderPath must end with one: "data/" gives "data/audio".
      _localPath = dataFolderPath + _audioFolder;

      CriAudioWrapper wrapper = Singleton<CriAudioWrapper>.CreateInstance();
      wrapper.SetDirectoryPath(_localPath);
      wrapper.EntryAcf(_acfFileName);

      _audioManager = Singleton<AudioManager>.CreateInstance();
      _audioManager.SetAudioWrapper(wrapper, true);
    }

    /// <summary>
    /// オーディオリソース破棄
    /// </summary>
    public void DestoryAudio(string cueSheetName)
    {
      var keys = _cashCueSheetNameDic.Keys;
      foreach (var key in keys)
      {
        // LoadSound's duplicate guard puts each name into at most one list, once, so a single
        // Remove per list is enough; only the list contents change here, not the dictionary being
        // enumerated.
        if (_cashCueSheetNameDic[key].Contains(cueSheetName))
        {
          _cashCueSheetNameDic[key].Remove(cueSheetName);
        }
      }

      // Dropping the key lets a later load fetch the sheet again, and it also stops a LoadSound
      // that is still waiting for this sheet from marking it true when it finishes.
      _downLoadedDic.Remove(cueSheetName);
      _audioManager.DestroyEntryFile(cueSheetName);
    }

    /// <summary>
    /// オーディオリソース破棄
    /// </summary>
    public void DestoryAudioFromType(AudioTypeEnum type)
    {
      // Throws KeyNotFoundException if the type key is missing, as it is after ClernUp.
      var names = _cashCueSheetNameDic[type];
      for (int i = 0; i < names.Count; i++)
      {
        var name = names[i];
        _downLoadedDic.Remove(name);
      }
      _cashCueSheetNameDic[type].Clear();

      _audioManager.DestroyEntryType(type);
    }

    /// <summary>
    /// オーディオリソース破棄
    /// </summary>
    public void DestoryAudioAll()
    {
      // Only the lists are emptied and their type keys stay, so loading works again straight away,
      // unlike after ClernUp.
      foreach (var pair in _cashCueSheetNameDic)
      {
        pair.Value.Clear();
      }

      _downLoadedDic.Clear();
      _audioManager.DestroyEntryFileAll();
    }

    /// <summary>
    /// 番号 取得
    /// </summary>
    public int GetVoiceIndexFromCharaId(int charaId, string define)
    {
      // Joins the digits as text and parses the result: charaId 3 with define "001" gives "3001",
      // which becomes 3001. A non-digit define throws FormatException, and a result above
      // int.MaxValue throws OverflowException.
      string concatString = System.String.Format("{0}{1}", charaId, define);

      int idx = int.Parse(concatString);

      return idx;
    }

    /// <summary>
    /// シーケンス情報 取得
    /// </summary>
    public List<string> GetCueSheetNameListBGM(params int[] numbers)
    {
      CheckLocalInstance();
      var records = _masterBGM.GetDictionary();
      // Numbers missing from the master are skipped silently, and two numbers on the same sheet
      // add that sheet name twice.
      var names = GetCueSheetNameList(records, numbers);

      return names;
    }
    public List<string> GetCueSheetNameListSE(params int[] numbers)
    {
      CheckLocalInstance();
      var records = _masterSE.GetDictionary();
      var names = GetCueSheetNameList(records, numbers);

      return names;
    }
    public List<string> GetCueSheetNameListAllSE()
    {
      CheckLocalInstance();
      var records = _masterSE.GetDictionary();
      var names = GetCueSheetNameListAll(records);

      return names;
    }
    public List<string> GetCueSheetNameListVOICE(params int[] numbers)
    {
      CheckLocalInstance();
      var records = _masterVOICE.GetDictionary();
      var names = GetCueSheetNameList(records, numbers);

      return names;
    }

    /// <summary>
    /// BGM番号指定でロード 一括
    /// </summary>
    public IEnumerator LoadBGMFromIdList(params int[] numbers)
    {
      // Each load is nested and awaited in turn, so sheet N+1 is not requested until sheet N has
      // finished.
      for (int i = 0; i < numbers.Length; i++)
      {
        yield return LoadBGM(numbers[i]);
      }
    }

    /// <summary>
    /// SE番号指定でロード 一括
    /// </summary>
    public IEnumerator LoadSEFromIdList(params int[] numbers)
    {
      for (int i = 0; i < numbers.Length; i++)
      {
        yield return LoadSE(numbers[i]);
      }
    }

    /// <summary>
    /// VOICE番号指定でロード 一括
    /// </summary>
    public IEnumerator LoadVOICEFromIdList(params int[] numbers)
    {
      for (int i = 0; i < numbers.Length; i++)
      {
        yield return LoadVOICE(numbers[i]);
      }
    }

    /// <summary>
    /// BGMシート指定でロード 一括
    /// </summary>
    public IEnumerator LoadBGMFromSheetNames(params string[] names)
    {
      // キューシートからキューデータ取得
      var cueDataList = new List<MasterCueDataBGMRecord>();
      // All records on each named sheet are gathered first, and an unknown sheet name adds
      // nothing.
      for (int i = 0; i < names.Length; i++)
      {
        var listBGM = _masterBGM.FindFromCueSheetName(names[i]);
        cueDataList.AddRange(listBGM);
      }

      // 番号  ロード
      for (int i = 0; i < cueDataList.Count; i++)
      {
        // Every record on one sheet shares its sheet name, so only the first LoadBGM per sheet
        // does real work; the rest stop at LoadSound's _downLoadedDic guard.
        yield return LoadBGM(cueDataList[i].Number);
      }
    }

    /// <summary>
    /// SEシート指定でロード 一括
    /// </summary>
    public IEnumerator LoadSEFromSheetNames(params string[] names)
    {
      // キューシートからキューデータ取得
      var cueDataList = new List<MasterCueDataSERecord>();
      for (int i = 0; i < names.Length; i++)
      {
        var listSE = _masterSE.FindFromCueSheetName(names[i]);
        cueDataList.AddRange(listSE);
      }

      // 番号  ロード
      for (int i = 0; i < cueDataList.Count; i++)
      {
        yield return LoadSE(cueDataList[i].Number);
      }
    }
    /// <summary>
    /// Same as the params overload, taking a List instead.
    /// </summary>
    public IEnumerator LoadSEFromSheetNames(List<string> names)
    {
      // キューシートからキューデータ取得
      var cueDataList = new List<MasterCueDataSERecord>();
      for (int i = 0; i < names.Count; i++)
      {
        var listSE = _masterSE.FindFromCueSheetName(names[i]);
        cueDataList.AddRange(listSE);
      }

      // 番号  ロード
      for (int i = 0; i < cueDataList.Count; i++)
      {
        yield return LoadSE(cueDataList[i].Number);
      }
    }

    /// <summary>
    /// VOICEシート指定でロード 一括
    /// </summary>
    public IEnumerator LoadVOICEFromSheetNames(params string[] names)
    {
      // キューシートからキューデータ取得
      var cueDataList = new List<MasterCueDataVOICERecord>();
      for (int i = 0; i < names.Length; i++)
      {
        var listVOICE = _masterVOICE.FindFromCueSheetName(names[i]);
        cueDataList.AddRange(listVOICE);
      }

      // 番号  ロード
      for (int i = 0; i < cueDataList.Count; i++)
      {
        yield return LoadVOICE(cueDataList[i].Number);
      }
    }

    /// <summary>
    /// キャラ　クラブハウスボイスフォルダ
    /// </summary>
    public IEnumerator LoadVOICEClubRoomChara(int charaId)
    {
      // D2 pads to at least two digits: charaId 3 gives "03_ClubRoom", 12 gives "12_ClubRoom" and
      // 123 gives "123_ClubRoom".
      var fileName = string.Format("{0:D2}_ClubRoom", charaId);

      yield return LoadVOICEFromSheetNames(fileName);
    }

    public IEnumerator LoadBGM(int number, bool loadedPlay = false, System.Action callback = null)
    {
      CheckLocalInstance();
      var record = _masterBGM.Find(number);

      // The record's UpdateDate is passed as the hash that AssetManager compares to decide whether
      // to download. BGM is streamed, so both .acb and .awb are fetched.
      yield return LoadSound(AudioTypeEnum.BGM, _bgmFolder, record.CueSheetName, record.UpdateDate, true);

      if (!loadedPlay) yield break;

      // Only BGM skips playback when the same number is already playing; the SE and VOICE loaders
      // play again regardless.
      if (_audioManager.IsPlayingBGM(number)) yield break;

      if (callback == null)
      {
        _audioManager.PlayBGM(number);
      }
      else
      {
        _audioManager.PlayBGM(number, this, callback);
      }
    }

    public IEnumerator LoadSE(int number, bool loadedPlay = false, System.Action callback = null)
    {
      CheckLocalInstance();
      var record = _masterSE.Find(number);

      // SE is not streamed: only the .acb is fetched and it is entered with EntrySoundFile.
      yield return LoadSound(AudioTypeEnum.SE, _seFolder, record.CueSheetName, record.UpdateDate, false);

      if (!loadedPlay) yield break;

      if (callback == null)
      {
        _audioManager.PlaySE(number);
      }
      else
      {
        _audioManager.PlaySE(number, this, callback);
      }
    }

    public IEnumerator LoadVOICE(int number, bool loadedPlay = false, System.Action callback = null)
    {
      CheckLocalInstance();
      var record = _masterVOICE.Find(number);

      yield return LoadSound(AudioTypeEnum.VOICE, _voiceFolder, record.CueSheetName, record.UpdateDate, true);

      if (!loadedPlay) yield break;

      if (callback == null)
      {
        _audioManager.PlayVOICE(number);
      }
      else
      {
        _audioManager.PlayVOICE(number, this, callback);
      }
    }

    /// <summary>
    /// キャラクター用
    /// </summary>
    public IEnumerator LoadVOICE(int charaId, string define, bool loadedPlay = false, System.Action callback = null)
    {
      // The number is built before any lookup, so parse exceptions from a bad define occur before
      // any loading starts.
      int number = GetVoiceIndexFromCharaId(charaId, define);
      CheckLocalInstance();
      var record = _masterVOICE.Find(number);

      yield return LoadSound(AudioTypeEnum.VOICE, _voiceFolder, record.CueSheetName, record.UpdateDate, true);

      if (!loadedPlay) yield break;

      if (callback == null)
      {
        _audioManager.PlayVOICE(number);
      }
      else
      {
        _audioManager.PlayVOICE(number, this, callback);
      }
    }

    public void LoadNonUseMonoBehaviour(AudioTypeEnum audioType, int number, bool loadedPlay = false, System.Action callback = null)
    {
      // Each case starts the matching loader as a coroutine on this component and returns at once,
      // before loading ends; types other than BGM, SE and VOICE match no case and do nothing.
      switch (audioType)
      {
        case AudioTypeEnum.BGM:
          {
            StartCoroutine(LoadBGM(number, loadedPlay, callback));
          }
          break;
        case AudioTypeEnum.SE:
          {
            StartCoroutine(LoadSE(number, loadedPlay, callback));
          }
          break;
        case AudioTypeEnum.VOICE:
          {
            StartCoroutine(LoadVOICE(number, loadedPlay, callback));
          }
          break;
      }
    }

    /// <summary>
    /// ロード完了数取得
    /// </summary>
    public int GetLoadedNum()
    {
      // Counts every requested sheet, including ones still loading (value false), not only
      // finished ones.
      return _downLoadedDic.Count;
    }

    /// <summary>
    /// サウンドロード
    /// </summary>
    private IEnumerator LoadSound(AudioTypeEnum type, string subFolder, string cueSheetName, string hash, bool isStreaming)
    {
      // Returns immediately for any name already present, even one whose load has not finished
      // yet, so a caller can resume and try to play before that sheet is entered.
      if (_downLoadedDic.ContainsKey(cueSheetName))
      {
        yield break;
      }
      // Marking the sheet before the first yield makes a second request in the same frame stop at
      // the guard above instead of starting a duplicate download.
      _downLoadedDic.Add(cueSheetName, false);


      // キャッシュキューシート情報セット
      _cashCueSheetNameDic[type].Add(cueSheetName);

      CheckLocalInstance();
      // With subFolder "bgm" and sheet "x" this gives "audio/bgm/x.acb".
      var acbFilePath = string.Format("{0}/{1}/{2}.acb", _audioFolder, subFolder, cueSheetName);
      var awbFilePath = string.Format("{0}/{1}/{2}.awb", _audioFolder, subFolder, cueSheetName);
      bool isLoadEndAcb = false;
      bool isLoadEndAwb = false;

      // ロード
      if (_assetManager.NeedsLoadAsset(acbFilePath, hash))
      {
        // The completion callback only flips the flag; the do-while below polls it once per frame.
        // Until it fires, the sheet stays false and IsLoaded returns false.
        var complete = new System.Action(() =>
        {
          isLoadEndAcb = true;
        });

        StartCoroutine(_assetManager.LoadAssetAsync(acbFilePath, hash, complete));
      }
      else
      {
        isLoadEndAcb = true;
      }
      do
      {
        yield return null;
      } while (!isLoadEndAcb);

      if (isStreaming == false)
      {
        // The directory is set just before each entry because one AudioManager path is shared by
        // all three subfolders, and another load may have changed it during the wait.
        _audioManager.SetDirectoryPath(_localPath + "/" + subFolder);
        // ロード
        _audioManager.EntrySoundFile(cueSheetName);

        // The key is re-checked because a Destroy call during the wait may have removed it; in
        // that case it is not added back.
        if (_downLoadedDic.ContainsKey(cueSheetName))
        {
          _downLoadedDic[cueSheetName] = true;
        }

        yield break;
      }

      // ロード
      if (_assetManager.NeedsLoadAsset(awbFilePath, hash))
      {
        // Same flag-and-poll pattern as for the .acb, run only for streamed sheets and only after
        // the .acb has finished.
        var complete = new System.Action(() =>
        {
          isLoadEndAwb = true;
        });

        StartCoroutine(_assetManager.LoadAssetAsync(awbFilePath, hash, complete));
      }
      else
      {
        isLoadEndAwb = true;
      }
      do
      {
        yield return null;
      } while (!isLoadEndAwb);

      _audioManager.SetDirectoryPath(_localPath + "/" + subFolder);
      // Streamed sheets use EntryStreamingSoundFile, unlike the EntrySoundFile used for
      // non-streamed SE sheets.
      _audioManager.EntryStreamingSoundFile(cueSheetName);

      if (_downLoadedDic.ContainsKey(cueSheetName))
      {
        _downLoadedDic[cueSheetName] = true;
      }

    }

    /// <summary>
    /// キューシートネーム リスト取得
    /// </summary>
    private List<string> GetCueSheetNameList<T>(Dictionary<int, T> records, int[] numbers) where T : MasterCueDataRecord
    {
      var cueSheetNames = new List<string>();

      for (int i = 0; i < numbers.Length; i++)
      {
        var number = numbers[i];
        if (records.ContainsKey(number))
        {
          cueSheetNames.Add(records[number].CueSheetName);
        }
      }
      return cueSheetNames;
    }
    private List<string> GetCueSheetNameListAll<TT>(Dictionary<int, TT> records) where TT : MasterCueDataRecord
    {
      var cueSheetNames = new List<string>();

      foreach (var record in records)
      {
        // The linear Contains check removes duplicate sheet names while keeping first-seen order;
        // its cost grows with the square of the number of distinct sheets.
        if (cueSheetNames.Contains(record.Value.CueSheetName)) continue;
        cueSheetNames.Add(record.Value.CueSheetName);
      }
      return cueSheetNames;
    }

    /// <summary>
    /// ローカル変数へのインスタンス設定
    /// </summary>
    private void CheckLocalInstance()
    {
      // Each reference is filled lazily on first use and refilled after ClernUp nulls it, which is
      // why every public loader calls this before touching a master.
      if (_assetManager == null) _assetManager = AssetManager.Instance;
      if (_masterBGM == null) _masterBGM = Singleton<MasterDataManager>.Instance.MasterCueDataBGM;
      if (_masterSE == null) _masterSE = Singleton<MasterDataManager>.Instance.MasterCueDataSE;
      if (_masterVOICE == null) _masterVOICE = Singleton<MasterDataManager>.Instance.MasterCueDataVOICE;
    }
  }
}
