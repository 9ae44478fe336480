/*
 * Caches emblem icon and panel sprites keyed by rarity. LoadSprites loads one icon and one panel
 * for each of four rarities from the Resources folder and stores them through the two update
 * helpers, which create their dictionaries on first use. GetIconSprite and GetPanelSprite then
 * look sprites up by the int value of the rarity. LoadSprites must run before either getter,
 * because until then both dictionaries are null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.Domain.Emblem
{
	public class EmblemSpriteStorage
	{
		// Sprite名
		// アイコン
		private const string _bronzIconSpriteName = "ui_emblem_bronze_icon";
		private const string _silverIconSpriteName = "ui_emblem_silver_icon";
		private const string _goldIconSpriteName = "ui_emblem_gold_icon";
		private const string _platinumIconSpriteName = "ui_emblem_platinum_icon";
		// パネル
		private const string _bronzPanelSpriteName = "ui_emblem_bronze_panel";
		private const string _silverPanelSpriteName = "ui_emblem_silver_panel";
		private const string _goldPanelSpriteName = "ui_emblem_gold_panel";
		private const string _platinumPanelSpriteName = "ui_emblem_platinum_panel";

		// レア度に対応した画像を所持
		private Dictionary<int, Sprite> _iconSpriteDictionary;
		private Dictionary<int, Sprite> _panelSpriteDictionary;

        public EmblemSpriteStorage() {}

		/// <summary>
		/// スプライトを返却
		/// </summary>
		/// <returns>Sprite</returns>
		public Sprite GetIconSprite(int rarity)
		{
			// Calling this before LoadSprites throws because the dictionary is still null; an
			// unknown rarity returns null.
			if(_iconSpriteDictionary.ContainsKey(rarity))
			{
                return _iconSpriteDictionary[rarity];
			}
			return null;
		}

		/// <summary>
		/// スプライトを返却
		/// </summary>
		/// <returns>Sprite</returns>
		public Sprite GetPanelSprite(int rarity)
		{
			if(_panelSpriteDictionary.ContainsKey(rarity))
			{
                return _panelSpriteDictionary[rarity];
			}
			return null;
		}

		public void LoadSprites()
		{
			// ブロンズIconとパネルを要素に登録
			SetSpriteInStorage(EmblemRarityType.BRONZE, _bronzIconSpriteName, _bronzPanelSpriteName);

			// シルバーIconとパネルを要素に登録
			SetSpriteInStorage(EmblemRarityType.SILVER, _silverIconSpriteName, _silverPanelSpriteName);

			// ゴールドIconとパネルを要素に登録
			SetSpriteInStorage(EmblemRarityType.GOLD, _goldIconSpriteName, _goldPanelSpriteName);

			// プラチナIconとパネルを要素に登録
			SetSpriteInStorage(EmblemRarityType.PLATINUM, _platinumIconSpriteName, _platinumPanelSpriteName);
		}

		private void SetSpriteInStorage(EmblemRarityType rarity, string iconName, string panelName)
		{
			// Resources.Load paths are relative to a Resources folder and omit the file extension;
			// a sprite that cannot be found loads as null and is stored as null.
			const string path = "Textures/UI/Emblem/";
			Sprite iconSprite = Resources.Load<Sprite>(path + iconName);
			Sprite panelSprite = Resources.Load<Sprite>(path + panelName);
			int intRarity = (int)rarity;
			UpdateIconStorage(intRarity, iconSprite);
			UpdatePanelStorage(intRarity, panelSprite);
		}

		private void UpdateIconStorage(int rarity, Sprite sprite)
		{
			// Lazy creation lets LoadSprites run without any setup in the constructor.
			if(_iconSpriteDictionary == null)
			{
				//未初期化
				_iconSpriteDictionary = new Dictionary<int, Sprite>();
			}

			// Overwriting an existing key lets LoadSprites be called again without Add throwing on
			// a duplicate key.
			if(_iconSpriteDictionary.ContainsKey(rarity))
			{
				_iconSpriteDictionary[rarity] = sprite;
				return;
			}
			_iconSpriteDictionary.Add(rarity, sprite);
		}

		/// <summary>
		/// Same steps as UpdateIconStorage, applied to the panel dictionary.
		/// </summary>
		private void UpdatePanelStorage(int rarity, Sprite sprite)
		{
			if(_panelSpriteDictionary == null)
			{
				//未初期化
				_panelSpriteDictionary = new Dictionary<int, Sprite>();
			}

			if(_panelSpriteDictionary.ContainsKey(rarity))
			{
				_panelSpriteDictionary[rarity] = sprite;
				return;
			}
			_panelSpriteDictionary.Add(rarity, sprite);
		}
	}
}
