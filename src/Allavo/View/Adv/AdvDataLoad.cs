/*
 * Preloads what an ADV scenario needs. It reads the numbered script file, scans each line for
 * commands that show images, and loads those sprites into three dictionaries keyed by name, then
 * the window and balloon sprites and the emotion and effect textures. Loads run one at a time as
 * coroutines started on the owning MonoBehaviour, and IsLoadEnd becomes true only after all of
 * them finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Amazing;
using AssetBundles;
using UnityEngine;

namespace Allavo.View.Adv
{
	/// <summary>
	/// ADVの読み込み (シナリオスクリプトと、スクリプトが使う画像)
	/// </summary>
	public class AdvDataLoad
	{
		// シナリオスクリプト (ダウンロードフォルダの adv/script/)
		private const string ScriptPath = "adv/script/";

		// 画像を使う命令コード
		private const int CODE_BG = 3;
		private const int CODE_CHARA = 4;
		private const int CODE_FACE = 7;
		private const int CODE_CG = 27;
		private const int CODE_BLINK = 39;

		// 瞬きの顔は表情IDに3を足したもの
		private const int BLINK_FACE_ADD = 3;

		// ウィンドウ・吹き出し画像の数
		private const int WINDOW_NUM = 3;

		public string _advScript;
		public Dictionary<string, Sprite> charaSpriteDic = new Dictionary<string, Sprite>();
		public Dictionary<string, Sprite> bgSpriteDic = new Dictionary<string, Sprite>();
		public Dictionary<string, Sprite> uiSpriteDic = new Dictionary<string, Sprite>();
		public Texture2D emotionTexture;
		public Texture2D effectTexture;

		public bool IsLoadEnd { get; private set; }

		private MonoBehaviour _belong;

		public AdvDataLoad(MonoBehaviour belong)
		{
			_belong = belong;
		}

		public IEnumerator StartDataLoad(int scriptNo)
		{
			IsLoadEnd = false;
			string path = ApplicationConfig.DownloadFilePath + ScriptPath + scriptNo + ".txt";
			// A missing file gives an empty script: no lines are scanned, but the UI sprites and
			// textures still load.
			string script = LocalFileManager.Instance.isFile(path) ? LocalFileManager.Instance.readFileString(path) : string.Empty;

			foreach (string line in script.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				// Trim also removes the trailing carriage return of CRLF text. Lines with fewer
				// than two space-separated tokens are skipped.
				string[] tags = line.Trim().Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
				if (tags.Length < 2)
				{
					continue;
				}
				// Params are comma-separated, and a token that does not parse becomes 0; for
				// example, "12,x,3" gives [12, 0, 3].
				int[] param = Array.ConvertAll(tags[1].Split(','), p => { int v; int.TryParse(p, out v); return v; });
				// The first token must be an integer, or int.Parse throws. Codes other than the
				// five below are ignored.
				switch (int.Parse(tags[0]))
				{
					case CODE_BG:
						string bg = "bg_" + StringUtility.fillZero(param[0], 5);
						yield return LoadSprite(bgSpriteDic, bg, "bg/" + bg + ".unity3d", bg + ".png");
						break;
					case CODE_CG:
						// CG lines need four params; params 1,2,3,4 give the key and asset stem
						// cg_01_02_03_04.
						string cg = string.Format("cg_{0:D2}_{1:D2}_{2:D2}_{3:D2}", param[0], param[1], param[2], param[3]);
						yield return LoadSprite(bgSpriteDic, cg, "cg/" + cg + ".unity3d", cg + ".png");
						break;
					case CODE_CHARA:
						yield return LoadSprite(charaSpriteDic, CharaFolder(param) + "_base", "chara/" + CharaFolder(param) + ".unity3d", "base.png");
						break;
					case CODE_FACE:
						yield return LoadFace(param, param[3]);
						break;
					case CODE_BLINK:
						yield return LoadFace(param, param[3]);
						// A blink loads the given face and the one BLINK_FACE_ADD higher, for
						// example face 2 and face 5.
						yield return LoadFace(param, param[3] + BLINK_FACE_ADD);
						break;
				}
			}

			for (int i = 1; i <= WINDOW_NUM; i++)
			{
				string window = "window" + StringUtility.fillZero(i, 2);
				yield return LoadSprite(uiSpriteDic, window, "ui.unity3d", window + ".png");
				// Window i pairs with balloons 2i-1 and 2i: window 1 gets 1 and 2, and window 3
				// gets 5 and 6.
				for (int j = i * 2 - 1; j <= i * 2; j++)
				{
					string kuchibasi = "kuchibasi" + StringUtility.fillZero(j, 2);
					yield return LoadSprite(uiSpriteDic, kuchibasi, "ui.unity3d", kuchibasi + ".png");
				}
			}
			yield return Load<Texture2D>("emotion.unity3d", "emotion.png", asset => emotionTexture = asset);
			yield return Load<Texture2D>("effect.unity3d", "effect.png", asset => effectTexture = asset);

			_advScript = script;
			IsLoadEnd = true;
		}

		// 00012/01_01
		private string CharaFolder(int[] param)
		{
			return StringUtility.fillZero(param[0], 5) + "/" + StringUtility.fillZero(param[1], 2) + "_" + StringUtility.fillZero(param[2], 2);
		}

		private IEnumerator LoadFace(int[] param, int face)
		{
			string faceName = "face_" + StringUtility.fillZero(face, 3);
			return LoadSprite(charaSpriteDic, CharaFolder(param) + "_" + faceName, "chara/" + CharaFolder(param) + ".unity3d", faceName + ".png");
		}

		private IEnumerator LoadSprite(Dictionary<string, Sprite> dic, string key, string assetBundleName, string assetName)
		{
			if (dic.ContainsKey(key))
			{
				// Returning null skips a key that is already loaded, so repeated commands load
				// each sprite once; the caller's yield then just waits a frame.
				return null;
			}
			return Load<Sprite>(assetBundleName, assetName, asset => dic[key] = asset);
		}

		// 読めない画像はリトライを尋ねる (他の読み込みと同じ)
		private IEnumerator Load<T>(string assetBundleName, string assetName, Action<T> callback) where T : UnityEngine.Object
		{
			var request = AdvAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));
			yield return _belong.StartCoroutine(request);
			if (request.IsError())
			{
				// On error, the alert receives a fresh Load with the same arguments, so a retry
				// starts over. The yield break keeps the failed request from reaching the
				// callback.
				yield return _belong.StartCoroutine(request.ShowErrorAlert(Load<T>(assetBundleName, assetName, callback)));
				yield break;
			}
			callback(request.GetAsset<T>());
		}
	}
}
