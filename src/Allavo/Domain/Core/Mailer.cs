/*
 * Opens the device mail app with a prefilled support message through a mailto link, using one
 * subject and prompt per report type. Device details are appended to the body.
 */
using System;
using UnityEngine;

namespace Allavo.Domain.Core
{
	/// <summary>
	/// サポート窓口へのメール作成 (端末のメーラーを開く)
	/// </summary>
	public static class Mailer
	{
		private const string SUPPORT_ADDRESS = "support@allavo.example";

		/// <summary>
		/// お問い合わせ
		/// </summary>
		public static void OpenInquiryReport()
		{
			Open("お問い合わせ", "お問い合わせ内容をご記入ください。");
		}

		/// <summary>
		/// 不具合報告
		/// </summary>
		public static void OpenTroubleReport()
		{
			Open("不具合報告", "発生した不具合の内容と、発生した日時・手順をご記入ください。");
		}

		private static void Open(string subject, string message)
		{
			// 調査に必要な端末情報を本文の末尾に付ける
			string body = string.Format("{0}\n\n\n----------\nID:{1}\nVersion:{2}\nOS:{3}\nDevice:{4}",
				message, PlayerPrefs.GetInt("ViewId"), ApplicationConfig.GetApplicationVersion(), SystemInfo.operatingSystem, SystemInfo.deviceModel);
			// Subject and body are percent-escaped with Uri.EscapeDataString, so newlines, spaces
			// and Japanese text survive inside the mailto query string.
			Application.OpenURL(string.Format("mailto:{0}?subject={1}&body={2}", SUPPORT_ADDRESS, Uri.EscapeDataString(subject), Uri.EscapeDataString(body)));
		}
	}
}
