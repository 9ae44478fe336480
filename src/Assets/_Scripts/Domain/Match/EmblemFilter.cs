/*
 * Holds the on/off state of an emblem list filter: one flag per rarity, keyed by EmblemRarityType,
 * plus separate flags for owned and not-owned emblems. A new filter starts with every flag on. The
 * copy constructor takes a snapshot of another filter, so the copy can be edited without changing
 * the source.
 */
using System.Collections.Generic;

namespace Allavo.Domain.Emblem
{
	/// <summary>
	/// エンブレムフィルター
	/// </summary>
	public class EmblemFilter
	{
		private Dictionary<EmblemRarityType, bool> _rarityFilterDictionary;

		private bool _possessionFilter = false;
		private bool _notPossessionFilter = false;
		
		/// <summary>
		/// フィルター初期化
		/// </summary>
		public EmblemFilter()
		{
	 		// レア度分全フラグでセット
			_rarityFilterDictionary = new Dictionary<EmblemRarityType, bool>();
			_rarityFilterDictionary.Add(EmblemRarityType.BRONZE, true);
			_rarityFilterDictionary.Add(EmblemRarityType.SILVER, true);
			_rarityFilterDictionary.Add(EmblemRarityType.GOLD, true);
			_rarityFilterDictionary.Add(EmblemRarityType.PLATINUM, true);
	
			_possessionFilter = true;
			_notPossessionFilter = true;
		}
		
		/// <summary>
		/// フィルター初期化
		/// </summary>
		public EmblemFilter(EmblemFilter filter)
		{
			_rarityFilterDictionary = new Dictionary<EmblemRarityType, bool>();
			// The source is read with int rarities 1 to 4, cast to EmblemRarityType, and stored
			// under BRONZE to PLATINUM in that order.
			_rarityFilterDictionary.Add(EmblemRarityType.BRONZE, filter.GetRarityFilterFlag(1));
			_rarityFilterDictionary.Add(EmblemRarityType.SILVER, filter.GetRarityFilterFlag(2));
			_rarityFilterDictionary.Add(EmblemRarityType.GOLD, filter.GetRarityFilterFlag(3));
			_rarityFilterDictionary.Add(EmblemRarityType.PLATINUM, filter.GetRarityFilterFlag(4));
	
			_possessionFilter = filter.PossessionFilter;
			_notPossessionFilter = filter.NotPossessionFilter;
		}
		
		/// <summary>
		/// 所持フィルターフラグの取得
		/// </summary>
		public bool PossessionFilter
		{
			get {
				return _possessionFilter;
			}
		}
		
		/// <summary>
		/// 未所持フィルターフラグの取得
		/// </summary>
		public bool NotPossessionFilter
		{
			get {
				return _notPossessionFilter;
			}
		}

		/// <summary>
		/// レア度フィルターフラグのセット
		/// </summary>
		public void SetRarityFilterFlag(int rarity, bool isFilter){
			// The indexer adds the key if it is absent, so any int cast to the enum is accepted
			// here.
			_rarityFilterDictionary[(EmblemRarityType)rarity] = isFilter;
		}

		/// <summary>
		/// レア度フィルターフラグの取得
		/// </summary>
		public bool GetRarityFilterFlag(int rarity){
			// The dictionary indexer throws KeyNotFoundException for a rarity that was never
			// added.
			return _rarityFilterDictionary[(EmblemRarityType)rarity];
		}

		/// <summary>
		/// 所持フィルターフラグのセット
		/// </summary>
		public void SetPossessionFilter(bool isFilter)
		{
			_possessionFilter = isFilter;
		}

		/// <summary>
		/// 未所持フィルターフラグのセット
		/// </summary>
		public void SetNotPossessionFilter(bool isFilter)
		{
			_notPossessionFilter = isFilter;
		}
	}
}
