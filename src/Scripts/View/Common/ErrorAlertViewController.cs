/*
 * Builds a two-button data-fetch error alert from the shared AlertView prefab. ShowCoroutine wraps
 * it so a coroutine can wait for the choice: returning loads the Title scene, and retrying runs an
 * optional callback and then the supplied retry coroutine.
 */
using System;
using Allavo.Core;
using UnityEngine;

/// <summary>
/// エラー用のアラートビュー
/// </summary>
public class ErrorAlertViewController : AlertViewController
{
	/// <summary>
	/// Loaded on the first Show and reused by later calls.
	/// </summary>
	private static GameObject _prefab = null;

    public static AlertViewController Show(Action retryCallBack, Action returnCallBack, int errorCode = -1)
    {
		if (_prefab == null) {
			_prefab = Resources.Load("Prefabs/Common/AlertView") as GameObject;
		}

        AlertViewOptions options = new AlertViewOptions();
		options.cancelButtonTitle = "タイトルに戻る";
		options.cancelButtonDelegate = () =>
            {
                returnCallBack();
            };
		options.okButtonTitle = "リトライする";
		options.okButtonDelegate = () =>
            {
                retryCallBack();
            };

		string title = "エラー";
		string message = " データの取得に失敗しました\nリトライしますか？";
        // -1 means there is no code, so the message leaves out the ERROR CODE line.
        if(errorCode != -1) {
            message += "\n\nERROR CODE : " + errorCode;
        }
		GameObject obj = GameObject.Instantiate(_prefab);
		AlertViewController con = obj.GetComponent<AlertViewController>();
		con.UpdateContent(title, message, options);
		return con;
    }

    public static System.Collections.IEnumerator ShowCoroutine(System.Collections.IEnumerator retryCoroutine, int errorCode = -1, Action retryCallBack = null)
    {
        // 選択結果
        int selectNo = -1;
        // 戻る
        Action cancel = () => { selectNo = 0; };
        // リトライ
        Action retry = () => { selectNo = 1; };

        // 表示
        Show(retry, cancel, errorCode);

        // 選択されるまで待機
        while (selectNo == -1)
        {
            // Polls once per frame until one of the alert's button delegates sets selectNo.
            yield return null;
        }

        if (selectNo == 0)
        {
            AllavoSceneManager.Instance.LoadScene("Title", false);
        }
        else if (selectNo == 1)
        {
            if (retryCallBack != null)
            {
                retryCallBack();
            }
            // Yielding the retry coroutine nests it, so whoever started ShowCoroutine resumes only
            // after the retry finishes.
            yield return retryCoroutine;
        }
    }
} // class ErrorAlertViewController
