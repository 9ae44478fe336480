/*
 * Holds one tutorial progress row: current and next progress values are parsed from columns 0 and
 * 1, while the scene name and parameter in columns 2 and 3 stay raw strings.
 */
using System;

namespace Allavo.Data.Master
{
	public class MasterTutorialProgressRecord
	{
		public MasterTutorialProgressRecord(String[] data)
		{
			tutorial_progress = Int32.Parse(data[0]);
			next_tutorial_progress = Int32.Parse(data[1]);
			scene_name = data[2];
			param = data[3];
		}

		/// <summary>
		/// チュートリアル進捗
		/// </summary>
		public Int32 tutorial_progress { get; private set; }
		
		/// <summary>
		/// 次チュートリアル進捗
		/// </summary>
		public Int32 next_tutorial_progress { get; private set; }
		
		/// <summary>
		/// シーン名
		/// </summary>
		public String scene_name { get; private set; }
		
		/// <summary>
		/// パラメータ
		/// </summary>
		public String param { get; private set; }
	}
}
