/*
 * Downloads files from the resource server into the download folder and records each file's hash,
 * so later checks can skip files whose stored hash still matches. The hash table is read lazily
 * from a comma-separated list on first use and rewritten in full after each save. LoadAsset checks
 * first and downloads only when needed; LoadAssetAsync downloads without checking, retrying up to
 * three times when asked, writes the bytes directly or through a threaded write, then runs the
 * callback whether or not it succeeded. Both are coroutines the caller must run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Allavo;

namespace Amazing.Unity
{
    // リソースサーバーからダウンロードフォルダへのファイル取得。取得したファイルのハッシュを一覧で保存する
    public class AssetManager : Singleton<AssetManager>
    {
        /// <summary>
        /// Relative to the download folder; each line holds path,hash.
        /// </summary>
        private const string HASH_LIST_FILE = "assethash.csv";
        private const int RETRY_NUM = 3;

        private Dictionary<string, string> _hashes;

        // ファイルが無い、または保存したハッシュと違うなら true
        public bool NeedsLoadAsset(string path, string hash)
        {
            // The disk is checked first, so a deleted file is fetched again even when its hash is
            // still listed.
            if (!Singleton<LocalFileManager>.Instance.isFile(ApplicationConfig.DownloadFilePath + path))
            {
                return true;
            }
            string savedHash;
            // The comparison is exact and case-sensitive, so the given hash must match the saved
            // text character for character.
            return !Hashes.TryGetValue(path, out savedHash) || savedHash != hash;
        }

        // 必要な時だけダウンロードする
        public IEnumerator LoadAsset(string path, string hash)
        {
            if (NeedsLoadAsset(path, hash))
            {
                // Yielding the nested enumerator runs the download inside this coroutine.
                yield return LoadAssetAsync(path, hash, null);
            }
        }

        // ダウンロードして保存する。成否に関わらず最後に callback を呼ぶ
        // isRetry: 失敗時に再試行する / isWriteAsync: スレッドで書き込む
        public IEnumerator LoadAssetAsync(string path, string hash, Action callback, bool isRetry = false, bool isWriteAsync = false, float timeOutSec = 30f)
        {
            string url = ApplicationConfig.GetResourceServerURL() + path;
            WWW result = null;
            // Without isRetry one attempt is made; with it, up to RETRY_NUM attempts, stopping at
            // the first success.
            int tryNum = isRetry ? RETRY_NUM : 1;
            for (int i = 0; i < tryNum && result == null; i++)
            {
                // Request returns after completion or timeout; result is set only for a finished
                // request without error, so a timed-out attempt leaves it null and the loop tries
                // again.
                yield return NetworkManager.Instance.Request(url, www =>
                {
                    if (www.isDone && www.error == null)
                    {
                        result = www;
                    }
                }, timeOutSec);
            }

            if (result == null)
            {
                Debug.LogError("AssetManager download failed: " + url);
            }
            else
            {
                LocalFileManager localFileManager = Singleton<LocalFileManager>.Instance;
                // Splits at the last slash: "a/b/c.png" gives folder part "a/b/" and name "c.png";
                // with no slash pos is 0, the folder part is empty and the whole path is the name.
                int pos = path.LastIndexOf('/') + 1;
                string directory = ApplicationConfig.DownloadFilePath + path.Substring(0, pos);
                string name = path.Substring(pos);
                if (isWriteAsync)
                {
                    bool isEnd = false;
                    // The hash is saved inside the completion callback, so it is recorded after
                    // the write, not before.
                    localFileManager.writeAsyncFileData(directory, name, result.bytes, NetworkManager.Instance, task =>
                    {
                        SaveHash(path, hash);
                        isEnd = true;
                    });
                    // 書き込み失敗時は WritingNum が減るだけなので 0 で抜ける
                    while (!isEnd && localFileManager.WritingNum > 0)
                    {
                        yield return null;
                    }
                }
                else
                {
                    localFileManager.writeFileData(directory, name, result.bytes);
                    // Recording the hash after writing the bytes means the next NeedsLoadAsset
                    // check treats this file as current.
                    SaveHash(path, hash);
                }
            }

            // Reached on success and failure alike, so callers must check the file themselves to
            // learn the outcome.
            if (callback != null)
            {
                callback();
            }
        }

        private Dictionary<string, string> Hashes
        {
            get
            {
                // Read once per instance; later changes to the csv on disk are not seen until a
                // new instance loads it.
                if (_hashes == null)
                {
                    _hashes = new Dictionary<string, string>();
                    LocalFileManager localFileManager = Singleton<LocalFileManager>.Instance;
                    if (localFileManager.isFile(ApplicationConfig.DownloadFilePath + HASH_LIST_FILE))
                    {
                        string list = localFileManager.readFileString(ApplicationConfig.DownloadFilePath + HASH_LIST_FILE);
                        // Split by '\n': the trailing empty line and any line without exactly one
                        // comma are skipped, and a repeated path keeps its last hash.
                        foreach (string line in list.Split('\n'))
                        {
                            string[] items = line.Split(',');
                            if (items.Length == 2)
                            {
                                _hashes[items[0]] = items[1];
                            }
                        }
                    }
                }
                return _hashes;
            }
        }

        private void SaveHash(string path, string hash)
        {
            // The entry is stored in memory first, then the whole table is rewritten, so each save
            // costs time in proportion to the number of entries.
            Hashes[path] = hash;
            var sb = new StringBuilder();
            foreach (var pair in Hashes)
            {
                sb.Append(pair.Key).Append(',').Append(pair.Value).Append('\n');
            }
            // Written to the download folder itself, the same place Hashes reads the list from.
            Singleton<LocalFileManager>.Instance.writeFileData(ApplicationConfig.DownloadFilePath, HASH_LIST_FILE, sb.ToString());
        }
    }
}
