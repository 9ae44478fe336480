/*
 * Holds per-character profile entries parsed from tab-separated text. Each entry is stored under a
 * composite string key made from the character ID and the profile kind. Find rebuilds that key
 * from a KindNumber. The typed getters build on Find. Name through Foot return content directly,
 * while Family and every later kind first pass CheckEnableProfile, which reads story and scenario
 * progress from GlobalData and checks the record's open date. Numeric kinds are parsed to int on
 * every call.
 */
using System;
using System.Collections.Generic;

using Allavo.Domain.Core;

namespace Allavo.Data.Master
{
	/** キャラプロフィール情報 */
	public class MasterCharaProfile
	{
		/** プロフィールの種類 */
		public enum KindNumber
		{
			/// <summary>
			/// Values start at 1 and rise by one per member, so Family is 13 and FavoriteSpot is
			/// 25. Find casts these to int to build keys, so they must match the ProfileId column
			/// in the data.
			/// </summary>
			Name = 1,
			NameKana,
			VoiceActorName,
			Description,
			School,
			Year,
			Height,
			Birthday,
			Contellation,
			BloodType,
			Hand,
			Foot,
			Family,
			Hobby,
			FavoriteFood,
			UnfavoriteFood,
			FavoriteSubject,
			UnfavoriteSubject,
			Committee,
			PocketMoneyUse,
			FavoriteBook,
			FavoriteMovie,
			FavoriteMusic,
			FavoriteColor,
			FavoriteSpot
		}

		/// <summary>
		/// Keys have the form "charaId_profileId", so one character can hold one entry per profile
		/// kind.
		/// </summary>
		private Dictionary<string, MasterCharaProfileRecord> _records = new Dictionary<string, MasterCharaProfileRecord>();
		
		public MasterCharaProfile(string text)
		{
			this.Parse(text);
		}
		
		private void Parse(string text)
		{
			string[] lineList = text.Split(new string[]{ "\n" }, System.StringSplitOptions.None);
			// Starts at 1 to skip the header row. The empty check drops blank lines, including the
			// one after a trailing newline.
			for(int i = 1; i < lineList.Length; i++)
			{
				if(lineList[i] == string.Empty)
				{
					continue;
				}
				string[] data = lineList[i].Split('\t');
				MasterCharaProfileRecord record = new MasterCharaProfileRecord(data);

				// For example, CharaId 12 with ProfileId 14 gives the key "12_14". A repeated pair
				// makes Add throw.
				string key = record.CharaId + "_" + record.ProfileId;
				
				this._records.Add(key , record);
			}
		}
		
		/// <summary>
		/// Builds the same key format that Parse uses. It returns null instead of throwing when no
		/// entry exists for that character and kind.
		/// </summary>
		public MasterCharaProfileRecord Find(int charaId,MasterCharaProfile.KindNumber profileId)
        {
			string key = charaId + "_" + (int)profileId;
			if(this._records.ContainsKey(key)){
				return this._records[key];
			}
			else{
				return null;
			}
		}
		
		/// <summary>
		/// Checks run in a fixed order: story, then scenario, then the open date. The first failure
		/// returns false. A story or scenario condition of zero or less means no requirement and
		/// skips that check. The story and scenario checks read GlobalData.Instance, so user
		/// progress must be available before this is called.
		/// </summary>
		public bool CheckEnableProfile(MasterCharaProfileRecord record){

			if (0 < record.UnlockConditionStory){
				// すでにクリアしているかどうか
				bool rv = GlobalData.Instance.StoryUser.IsClearStory(record.UnlockConditionStory);
				if (rv == false){
					return false;
				}
			}

			if (0 < record.UnlockConditionScenario){
				// すでに解放しているかどうか
				bool rv = GlobalData.Instance.ScenarioList.IsUnlockScenario(record.UnlockConditionScenario);
				if (rv == false){
					return false;
				}
			}
			
			// OpenDate is passed as stored, with null for the other two arguments, and the
			// TimeUtil result alone decides this last gate.
			if (!Amazing.TimeUtil.IsTimeOfBetween(record.OpenDate, null, null)){
				return false;
			}

			return true;
		}

		/// <summary>
		/// This getter and those down to GetCharaFoot skip CheckEnableProfile and return the stored
		/// content whatever the unlock state. They expect an entry for the requested kind to exist
		/// for charaId.
		/// </summary>
		public string GetCharaName(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Name);
			return record.Content;
		}
		
		public string GetCharaNameKana(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.NameKana);
			return record.Content;
		}
		
		public string GetVoiceActorName(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.VoiceActorName);
			return record.Content;
		}
		
		public string GetDescription(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Description);
			return record.Content;
		}
		
		/// <summary>
		/// The entry's Content must be an integer string, because int.Parse throws FormatException
		/// otherwise. The same holds for the other int getters in this group.
		/// </summary>
		public int GetCharaSchool(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.School);
			return int.Parse(record.Content);
		}
		
		public int GetCharaYear(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Year);
			return int.Parse(record.Content);
		}
		
		public int GetCharaHeight(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Height);
			return int.Parse(record.Content);
		}
		
		public string GetCharaBirthday(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Birthday);
			return record.Content;
		}
		
		public int GetCharaContellation(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Contellation);
			return int.Parse(record.Content);
		}
		
		public int GetCharaBloodType(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.BloodType);
			return int.Parse(record.Content);
		}
		
		public int GetCharaHand(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Hand);
			return int.Parse(record.Content);
		}
		
		public int GetCharaFoot(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Foot);
			return int.Parse(record.Content);
		}

		/// <summary>
		/// From Family on, each getter returns null when CheckEnableProfile rejects the entry, so
		/// callers must treat null as "not yet shown".
		/// </summary>
		public string GetCharaFamily(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Family);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}

		public string GetCharaHobby(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Hobby);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}

		public string GetCharaFavoriteFood(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.FavoriteFood);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}

		public string GetCharaUnFavoriteFood(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.UnfavoriteFood);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}

		public string GetCharaFavoriteSubject(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.FavoriteSubject);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}

		public string GetCharaUnFavoriteSubject(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.UnfavoriteSubject);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}

		public string GetCharaCommittee(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.Committee);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}

		public string GetCharaPocketMoneyUse(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.PocketMoneyUse);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}

		public string GetCharaFavoriteBook(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.FavoriteBook);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}

		public string GetCharaFavoriteMovie(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.FavoriteMovie);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}
		
		public string GetCharaFavoriteMusic(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.FavoriteMusic);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}
		
		public string GetCharaFavoriteColor(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.FavoriteColor);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}
		
		public string GetCharaFavoriteSpot(int charaId)
		{
			MasterCharaProfileRecord record = this.Find(charaId, MasterCharaProfile.KindNumber.FavoriteSpot);
			if(!this.CheckEnableProfile(record)){
				return null;
			}
			return record.Content;
		}
	}
}
