/*
 * Parses one comma-separated footer text record: id, content, priority, rate, then start and end
 * times as long values converted through TimeUtil.ToDateTimeOffset. IsOpen asks TimeUtil whether
 * now falls between the two times, passing them as strings.
 */
using System;
using Amazing;

namespace Allavo.Domain.Core
{
	public class FooterBarText
	{
		public int TextId { get; private set; }		//!< ID
		public string Content { get; private set; }	//!< 文面
		public int Priority { get; private set; }	//!< 優先順位
		public int Rate { get; private set; }		//!< 表示レート
		
		public DateTime StartDateTime { get; private set; }	//!< 開始時間
		public DateTime EndDateTime { get; private set; }	//!< 終了時間
		
		public FooterBarText(string response)
		{
			// A comma inside the content would shift every later field, so parsing expects exactly
			// this field order.
			string[] array = response.Split(',');

			TextId = int.Parse(array[0]);
			Content = array[1];
			Priority = int.Parse(array[2]);
			Rate = int.Parse(array[3]);
			StartDateTime = TimeUtil.ToDateTimeOffset(long.Parse(array[4])).DateTime;
			EndDateTime = TimeUtil.ToDateTimeOffset(long.Parse(array[5])).DateTime;
		}
		
		public bool IsOpen()
		{
			
			if(TimeUtil.IsTimeOfBetween(StartDateTime.ToString(),EndDateTime.ToString())){
				return true;
			}
			return false;
		}

	}
}
