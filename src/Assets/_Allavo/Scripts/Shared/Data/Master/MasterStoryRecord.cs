/*
 * Holds one story row parsed from eighteen tab-separated columns in fixed order: thirteen integer
 * columns first, then five kept as strings. Any change to the column order of the table must be
 * mirrored in the constructor indexes.
 */
using System;

namespace Allavo.Data.Master
{
	public class MasterStoryRecord
	{
		public MasterStoryRecord ( String[] data )
		{
			// Columns 0 to 12 go through Int32.Parse, which throws FormatException on non-integer
			// text, so a single empty cell fails the whole load.
			StoryId = Int32.Parse( data[0] );
			PartId = Int32.Parse( data[1] );
			ChapterId = Int32.Parse( data[2] );
			EpisodeId = Int32.Parse( data[3] );
			ConsumeCp = Int32.Parse( data[4] );
			AfterConsumeCp = Int32.Parse( data[5] );
			GetMP = Int32.Parse( data[6] );
			GetEXP = Int32.Parse( data[7] );
			TargetTeamId = Int32.Parse( data[8] );
			TargetTeamType = Int32.Parse( data[9] );
			MangaFieldId = Int32.Parse( data[10] );
			StartScenarioId = Int32.Parse( data[11] );
			EndScenarioId = Int32.Parse( data[12] );
			// The reward, rate and time columns are kept exactly as they appear in the table, with
			// no parsing or checks here.
			FirstReward = data[13];
			AfterReward = data[14];
			AfterRewardRate = data[15];
			StartTime = data[16];
			EndTime = data[17];
		}

		public Int32 StoryId { get; private set; }

		public Int32 PartId { get; private set; }

		public Int32 ChapterId { get; private set; }

		public Int32 EpisodeId { get; private set; }

		public Int32 ConsumeCp { get; private set; }

		public Int32 AfterConsumeCp { get; private set; }

		public Int32 GetMP { get; private set; }

		public Int32 GetEXP { get; private set; }

		public Int32 TargetTeamId { get; private set; }

		public Int32 TargetTeamType { get; private set; }

		public Int32 MangaFieldId { get; private set; }

		public Int32 StartScenarioId { get; private set; }

		public Int32 EndScenarioId { get; private set; }

		public String FirstReward { get; private set; }

		public String AfterReward { get; private set; }

		public String AfterRewardRate { get; private set; }

		public String StartTime { get; private set; }

		public String EndTime { get; private set; }
	}
}
