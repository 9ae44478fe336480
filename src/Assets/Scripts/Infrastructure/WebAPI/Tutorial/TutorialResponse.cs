/*
 * Parses a tutorial object whose only field is the int progress.
 */
namespace Allavo.Infrastructure.WebAPI.Tutorial
{
	using System;
	using Allavo.Domain.Core;

	/**
	 * TutorialUpdateAPIのレスポンスクラス。
	 * フィールド変数名はそのままJSONのKEY名になります。
	 */
	[Serializable]
	public class TutorialResponse : JsonModel
	{
		public int progress;											// チュートリアル進行度
	}
}
