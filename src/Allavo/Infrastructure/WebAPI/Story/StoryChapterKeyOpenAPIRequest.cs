using UnityEngine;
using Allavo.Infrastructure.WebAPI;

namespace Allavo.Infrastructure.WebAPI.Story
{
	/// <summary>ストーリーチャプターキー開放APIのリクエストパラメータ</summary>
	[SerializeField]
	public class StoryChapterKeyOpenAPIRequest : RequestParameter
    {
    	// パートＩＤ
		public int part_id = 1;

    	// チャプターＩＤ
		public int chapter_id = 1;
	}
}
