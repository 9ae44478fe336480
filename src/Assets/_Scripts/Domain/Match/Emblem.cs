/*
 * Combines a server EmblemResponse, which carries the emblem id and new flag, with the master
 * emblem record, which supplies name, text, rarity and acquisition condition.
 */
using Allavo.Infrastructure.WebAPI.Emblem;
using Allavo.Data.Master;
using Allavo.Domain.Core;

namespace Allavo.Domain.Emblem
{
	/// <summary>
	/// エンブレム
	/// </summary>
	public class Emblem
	{
		private EmblemResponse _emblem;
		private MasterEmblemRecord _masterEmblem;
		
		public Emblem(EmblemResponse emblem){
			_emblem = emblem;
			// The master record is looked up only here, by the response's emblemId.
			_masterEmblem = Amazing.Singleton<MasterDataManager>.Instance.MasterEmblem.Find (emblem.emblemId);
		}

		/// <summary>
		/// エンブレムID
		/// </summary>
		public int EmblemId {
			get {
				return _emblem.emblemId;
			}
		}
		
		/// <summary>
		/// 一度開いたかのフラグ
		/// </summary>
		public int NewFlag {
			get {
				return _emblem.newFlag;
			}
		}

		/// <summary>
		/// エンブレム名
		/// </summary>
		public string Name {
			get {
				return _masterEmblem.name;
			}
		}

		/// <summary>
		/// エンブレム文言
		/// </summary>
		public string Description {
			get {
				return _masterEmblem.description;
			}
		}

		/// <summary>
		/// エンブレムレアリティ
		/// </summary>
		public int Rarity {
			get {
				return _masterEmblem.rarity;
			}
		}

		/// <summary>
		/// エンブレム取得条件種類
		/// </summary>
		public int EmblemConditionId {
			get {
				return _masterEmblem.emblem_condition_id;
			}
		}

		/// <summary>
		/// エンブレム取得条件値
		/// </summary>
		public string EmblemConditionValue {
			get {
				return _masterEmblem.emblem_condition_value;
			}
		}

		/// <summary>
		/// response更新
		/// </summary>
		public void UpdateResponse(EmblemResponse response)
		{
			// Replaces the response but does not look up the master record again. Name, rarity and
			// condition keep reading the record found at construction.
			_emblem = response;
		}
	}
}
