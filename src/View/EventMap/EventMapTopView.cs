/*
 * Shows the event top screen: a logo, two character buttons with their text, and click handlers
 * that play a sound and forward to the scene passed to Initialize. LoadAsset builds three sprite
 * names from the event id and loads each from its own banner asset bundle, named after the asset
 * plus .unity3d. A failed load hands the error alert a fresh copy of the same load as its retry.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Amazing.Audio;
using Amazing.Unity;
using AssetBundles;

using System;
using System.Collections;
using System.Collections.Generic;
using Allavo.Core;
using Allavo.Scene;
using Allavo.Domain.Core;
using Allavo.Domain.Event;

namespace Allavo.View.EventMap
{
	class EventMapTopView : ViewMonoBehaviour
	{
		[SerializeField]
		private Text		    _eventNameText;			// イベント名テキスト

		[SerializeField]
		private Image		     _eventLogoImage;		// イベントタイトルロゴイメージ

		[SerializeField]
		private Image		     _chara1Image;		// ボタン1画像

		[SerializeField]
		private Text		    _buttonChara1Text;		// 「キャラ名テキスト」

		[SerializeField]
		private Text		    _buttonTitle1Text;		// 「タイトルテキスト」

		[SerializeField]
		private Image		     _chara2Image;		// ボタン2画像

		[SerializeField]
		private Text		    _buttonChara2Text;		// 「キャラ名テキスト」
		
		[SerializeField]
		private Text		    _buttonTitle2Text;		// 「タイトルテキスト」

		private EventMapScene				_eventMapScene;

		public void Initialize(EventMapScene eventMapScene)
		{
			_eventMapScene = eventMapScene;
		}

		// バナー画像表示
		public IEnumerator LoadAsset( int eventId )
		{
			// イベントロゴ
			string eventLogo = string.Empty;
			// Ids from 4 up use the newer naming; D3 zero-pads the id, so event 7 gives
			// ev007_event_logo_01 and event 2 gives ev002_logo.
			if( 4 <= eventId ){
				eventLogo = string.Format( "ev{0:D3}_event_logo_01", eventId );
			} else {
				eventLogo = string.Format( "ev{0:D3}_logo", eventId );
			}
			yield return LoadEventAssetAsync<Sprite>
				(
					eventLogo,
					delegate( Sprite sprite )
					{
						_eventLogoImage.sprite = sprite;
						_eventLogoImage.SetNativeSize();
					}
				);

			string button01 = string.Empty;
			// Same id split as the logo: event 7 gives ev007_event_button_01, event 3 gives
			// ev003_button01.
			if( 4 <= eventId ){
				button01 = string.Format( "ev{0:D3}_event_button_01", eventId );
			} else {
				button01 = string.Format( "ev{0:D3}_button01", eventId );
			}
			yield return LoadEventAssetAsync<Sprite>
				(
					button01,
					delegate( Sprite sprite )
					{
						_chara1Image.sprite = sprite;
					}
				);

			string button02 = string.Empty;
			if( 4 <= eventId ){
				button02 = string.Format( "ev{0:D3}_event_button_02", eventId );
			} else {
				button02 = string.Format( "ev{0:D3}_button02", eventId );
			}
			yield return LoadEventAssetAsync<Sprite>
				(
					button02,
					delegate( Sprite sprite )
					{
						_chara2Image.sprite = sprite;
					}
				);
		}

		public void SetEventNameText( string eventName )
		{
			_eventNameText.text = eventName;
		}

		public void SetButttonChara1Text( string text )
		{
			_buttonChara1Text.text = text;
		}

		public void SetButttonTitle1Text( string text )
		{
			_buttonTitle1Text.text = text;
		}

		public void SetButttonChara2Text( string text )
		{
			_buttonChara2Text.text = text;
		}

		public void SetButttonTitle2Text( string text )
		{
			_buttonTitle2Text.text = text;
		}

		/// <summary>
		/// Both click handlers need Initialize to have stored the scene first.
		/// </summary>
		public void OnClickChara1Button()
		{
			AudioManager.Instance.PlaySE((int)AudioManager.SE.SELECT);
			_eventMapScene.OnSelectChara1 ();
		}
		
		public void OnClickChara2Button()
		{
			AudioManager.Instance.PlaySE((int)AudioManager.SE.SELECT);
			_eventMapScene.OnSelectChara2 ();
		}

		/// <summary>
		/// The callback is invoked only in the success branch; a null request ends the coroutine
		/// without it, leaving the image's current sprite.
		/// </summary>
		private IEnumerator LoadEventAssetAsync<T>(string assetName, Action<T> callback) where T : UnityEngine.Object
	    {
			string assetBundleName = string.Format( "{0}.unity3d", assetName );

	        // The asset type is passed as typeof(T), matching the GetAsset<T> call on success.
	        BannerAssetBundleLoadAssetOperation request = BannerAssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(T));
	        if (request == null)
	        {
				yield break;
	        }

	        yield return StartCoroutine(request);

	        if (request.IsError())
	        {
	            // ローカル・オンライン共に見つからない場合はエラー表示して、ロードをリトライする。
	            // リトライ処理を記録
	            // エラーメッセージ表示
	            IEnumerator retryCallBack = LoadEventAssetAsync<T>(assetName, callback);
	            // The retry coroutine carries the same name and callback, so if it is run and
	            // succeeds it sets the same image.
	            yield return StartCoroutine(request.ShowErrorAlert(retryCallBack));
	        }
	        else
	        {
	            callback(request.GetAsset<T>());
	        }
	    }
	}
}
