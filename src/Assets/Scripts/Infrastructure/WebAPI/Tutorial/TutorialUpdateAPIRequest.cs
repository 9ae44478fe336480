/*
 * Sends the tutorial progress as an int. It starts at 0, so forgetting to set it posts 0 rather
 * than failing.
 */
namespace Allavo.Infrastructure.WebAPI.Tutorial
{
	using UnityEngine;
	using System;
	using Allavo.Domain.Core;
	using Allavo.Infrastructure.WebAPI;
	
	/**
	 * チュートリアル更新APIのリクエストクラス。
	 * ResourceParameterConvertAttribute.CastTypeを設定することで、配列やハッシュで送れます。
	 * 設定しなかった場合は、ToStringされた値で送られます。
	 */
	//サーバー側のKEYに併せてメンバー変数を作る
	[Serializable]
	public class TutorialUpdateAPIRequest : RequestParameter
	{
		public int progress = 0;                                                                   // チュートリアル進行度
	}
}
