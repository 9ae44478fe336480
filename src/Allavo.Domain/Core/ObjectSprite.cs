/*
 * Caches object icon sprites per object type and loads missing ones asynchronously through a
 * throttled queue. Callers go through LoadAsset or its typed wrappers. A cached sprite comes back
 * at once; otherwise a task is put at the head of a pending list, a null placeholder marks its
 * key, and null is returned. A long-running coroutine moves tasks into the in-flight list, and the
 * private LoadAsset coroutine picks the source per type before LoadAssetComplete stores the sprite
 * and runs the callback. Initialize must run before the other instance members, since it creates
 * the lists and dictionaries they use.
 */
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Allavo.Domain.Core
{
	public class ObjectSprite : Singleton<ObjectSprite>
	{
		/// <summary>
		/// One queued request: the object type, the id, the resolved format and the callback run
		/// when loading ends.
		/// </summary>
		private class LoadObjectData
		{
			public int _objectType;

			public int _objectId;

			public Action<int, int, ImageSize.Format> _callback;

			public ImageSize.Format _format = ImageSize.Format.Default;

			/// <summary>
			/// Builds the per-type cache key. Default format gives the bare id, so 42 becomes "42",
			/// while any other format prefixes its numeric value, so a format of value 2 gives
			/// "2_42".
			/// </summary>
			public static string StrObjectId(int objectId, ImageSize.Format format)
			{
				if (format != ImageSize.Format.Default)
				{
					return $"{(int)format}_{objectId}";
				}
				return objectId.ToString();
			}

			public string ObjectId
			{
				get
				{
					return StrObjectId(this._objectId, this._format);
				}
			}

			/// <summary>
			/// Identity used to merge duplicate queued requests. Unlike ObjectId it includes the
			/// type, so type 4 and id 42 give "4=42=" followed by the format number.
			/// </summary>
			public string UniqueValue
			{
				get
				{
					return this._objectType + "=" + this._objectId + "=" + (int)this._format;
				}
			}
		}

		/// <summary>
		/// Upper bound on tasks in flight at once.
		/// </summary>
		private const int DEFAULT_LOADING_MAX = 10;

		private MonoBehaviour _monoBehaviour;

		private Coroutine _loadCoroutine;

		/// <summary>
		/// Cache keyed by object type, then by the ObjectId key. A null value means the sprite has
		/// been requested but not stored yet.
		/// </summary>
		private Dictionary<int, Dictionary<string, Sprite>> _sprite;

		/// <summary>
		/// Pending requests, with the newest at index 0.
		/// </summary>
		private List<LoadObjectData> _loadTask;

		/// <summary>
		/// Requests whose load has started but not yet completed.
		/// </summary>
		private List<LoadObjectData> _loadingTask;

		private int _loadingMax = DEFAULT_LOADING_MAX;

		private Sprite _sstarSprite;

		private Sprite _mpSprite;

		private Sprite _exchangePointSprite;

		public int LoadingTaskCount
		{
			get
			{
				return this._loadingTask.Count;
			}
		}

		public int LoadTaskCount
		{
			get
			{
				return this._loadTask.Count;
			}
		}

		/// <summary>
		/// True while any request is pending or in flight.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				return this.LoadingTaskCount + this.LoadTaskCount > 0;
			}
		}

		/// <summary>
		/// Loaded lazily from Resources on first use and reused after that; types 1, 5 and 11 take
		/// these fixed sprites instead of a per-id asset.
		/// </summary>
		public Sprite SStarSprite
		{
			get
			{
				if (this._sstarSprite == null)
				{
					this._sstarSprite = Resources.Load<Sprite>("Textures/icon_sstar");
				}
				return this._sstarSprite;
			}
		}

		public Sprite MPSprite
		{
			get
			{
				if (this._mpSprite == null)
				{
					this._mpSprite = Resources.Load<Sprite>("Textures/icon_mp");
				}
				return this._mpSprite;
			}
		}

		public Sprite ExchangePointSprite
		{
			get
			{
				if (this._exchangePointSprite == null)
				{
					this._exchangePointSprite = Resources.Load<Sprite>("Textures/UI/Common/ui_common_point");
				}
				return this._exchangePointSprite;
			}
		}

		/// <summary>
		/// Resolves Default to the size each type uses: S for types 2, 4, 8, 9 and 10, Normal for 3
		/// and 7. Other types and non-Default formats come back unchanged. Lookups and stores both
		/// go through this so their keys agree; for example, type 4 with Default is keyed with S.
		/// </summary>
		public static ImageSize.Format DefaultFormat(int objectType, ImageSize.Format format)
		{
			if (format == ImageSize.Format.Default)
			{
				if (objectType == 2)
				{
					format = ImageSize.Format.S;
				}
				else if (objectType == 3)
				{
					format = ImageSize.Format.Normal;
				}
				else if (objectType == 4)
				{
					format = ImageSize.Format.S;
				}
				else if (objectType == 7)
				{
					format = ImageSize.Format.Normal;
				}
				else if (objectType == 9)
				{
					format = ImageSize.Format.S;
				}
				else if (objectType == 10)
				{
					format = ImageSize.Format.S;
				}
				else if (objectType == 8)
				{
					format = ImageSize.Format.S;
				}
			}
			return format;
		}

		public void Initialize(MonoBehaviour monoBehavior)
		{
			// This guard turns repeat calls into no-ops once the coroutine has started.
			if (this._loadCoroutine == null)
			{
				this._monoBehaviour = monoBehavior;
				this._loadingMax = DEFAULT_LOADING_MAX;
				// Creates one inner dictionary per type 1 to 11. Other type numbers are not keys,
				// so LoadAsset with them fails on the indexer.
				this._sprite = new Dictionary<int, Dictionary<string, Sprite>>();
				this._sprite.Add(1, new Dictionary<string, Sprite>());
				this._sprite.Add(2, new Dictionary<string, Sprite>());
				this._sprite.Add(3, new Dictionary<string, Sprite>());
				this._sprite.Add(4, new Dictionary<string, Sprite>());
				this._sprite.Add(5, new Dictionary<string, Sprite>());
				this._sprite.Add(6, new Dictionary<string, Sprite>());
				this._sprite.Add(7, new Dictionary<string, Sprite>());
				this._sprite.Add(8, new Dictionary<string, Sprite>());
				this._sprite.Add(9, new Dictionary<string, Sprite>());
				this._sprite.Add(10, new Dictionary<string, Sprite>());
				this._sprite.Add(11, new Dictionary<string, Sprite>());
				this._loadTask = new List<LoadObjectData>();
				this._loadingTask = new List<LoadObjectData>();
				this._loadCoroutine = this._monoBehaviour.StartCoroutine(this.LoadCoroutine());
			}
		}

		private IEnumerator LoadCoroutine()
		{
			// Runs for the singleton's life. Each frame it starts at most one task, and only while
			// fewer than _loadingMax are in flight, so ten queued requests need at least ten
			// frames to all begin.
			while (true)
			{
				if (this._loadingTask.Count < this._loadingMax && this._loadTask.Count > 0)
				{
					// Taking index 0 serves the most recent LoadAsset call first, since requests
					// are inserted at the front.
					LoadObjectData loadObjectData = this._loadTask[0];
					this._loadTask.RemoveAt(0);
					this._loadingTask.Add(loadObjectData);
					this._monoBehaviour.StartCoroutine(this.LoadAsset(loadObjectData));
				}
				yield return 0;
			}
		}

		private IEnumerator LoadAsset(LoadObjectData loadObjectData)
		{
			// The sprite is already cached, so this completes with null: the stored sprite is kept
			// and only the callback runs.
			if (this.IsSpriteLoaded(loadObjectData._objectType, loadObjectData._objectId, loadObjectData._format))
			{
				this.LoadAssetComplete(loadObjectData, null);
				yield break;
			}
			// Picks the source by type and hands the result to LoadAssetComplete through a
			// callback.
			if (loadObjectData._objectType == 1)
			{
				this.LoadAssetComplete(loadObjectData, this.SStarSprite);
			}
			else if (loadObjectData._objectType == 2)
			{
				// Character icons are loaded only in size S. Any other format completes with null,
				// so nothing is cached for it.
				if (loadObjectData._format == ImageSize.Format.S)
				{
					SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaIconImage(loadObjectData._objectId, delegate(Sprite asset)
					{
						this.LoadAssetComplete(loadObjectData, asset);
					});
					yield break;
				}
				this.LoadAssetComplete(loadObjectData, null);
				yield break;
			}
			else if (loadObjectData._objectType == 3)
			{
				// Costume images come from master data. The CostumeBack format loads the
				// background id bg; other formats load the character image by chara id, month and
				// number.
				MasterCostumeRecord masterData = Singleton<MasterDataManager>.Instance.MasterCostume.Find(loadObjectData._objectId);
				if (loadObjectData._format == ImageSize.Format.CostumeBack)
				{
					if (masterData.bg != 0)
					{
						yield return SingletonMonoBehaviour<BgAssetManager>.Instance.LoadAsset(masterData.bg, BgCategory.Costume, delegate(Sprite asset)
						{
							this.LoadAssetComplete(loadObjectData, asset);
						});
						yield break;
					}
				}
				else
				{
					SingletonMonoBehaviour<GameAssetManager>.Instance.LoadCharaCostumeImage(masterData.charaId, masterData.month, masterData.no, loadObjectData._format, delegate(Sprite asset)
					{
						this.LoadAssetComplete(loadObjectData, asset);
					});
					yield break;
				}
				yield break;
			}
			else if (loadObjectData._objectType == 4)
			{
				yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(ItemAssetManager.ItemCategory.Item, loadObjectData._objectId, loadObjectData._format, delegate(Sprite asset)
				{
					this.LoadAssetComplete(loadObjectData, asset);
				});
				yield break;
			}
			else if (loadObjectData._objectType == 5)
			{
				this.LoadAssetComplete(loadObjectData, this.MPSprite);
			}
			else if (loadObjectData._objectType == 6)
			{
				yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(ItemAssetManager.ItemCategory.EMP, loadObjectData._objectId, delegate(Sprite asset)
				{
					this.LoadAssetComplete(loadObjectData, asset);
				});
				yield break;
			}
			else if (loadObjectData._objectType == 7)
			{
				yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(ItemAssetManager.ItemCategory.Skill, loadObjectData._objectId, loadObjectData._format, delegate(Sprite asset)
				{
					this.LoadAssetComplete(loadObjectData, asset);
				});
				yield break;
			}
			else if (loadObjectData._objectType == 9)
			{
				yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(ItemAssetManager.ItemCategory.RecoveryItem, loadObjectData._objectId, delegate(Sprite asset)
				{
					this.LoadAssetComplete(loadObjectData, asset);
				});
				yield break;
			}
			else if (loadObjectData._objectType == 10)
			{
				yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(ItemAssetManager.ItemCategory.KeyItem, loadObjectData._objectId, delegate(Sprite asset)
				{
					this.LoadAssetComplete(loadObjectData, asset);
				});
				yield break;
			}
			else if (loadObjectData._objectType == 11)
			{
				this.LoadAssetComplete(loadObjectData, this.ExchangePointSprite);
			}
			else
			{
				if (loadObjectData._objectType == 8)
				{
					yield return SingletonMonoBehaviour<ItemAssetManager>.Instance.LoadAsset(ItemAssetManager.ItemCategory.RoomItem, loadObjectData._objectId, delegate(Sprite asset)
					{
						this.LoadAssetComplete(loadObjectData, asset);
					});
					yield break;
				}
				yield break;
			}
			yield break;
		}

		/// <summary>
		/// Stores only non-null sprites, so a failed load leaves the null placeholder and a later
		/// LoadAsset queues it again. The callback gets the type, the id and the resolved format so
		/// the caller can fetch the sprite with GetSprite.
		/// </summary>
		private void LoadAssetComplete(LoadObjectData loadObjectData, Sprite sprite)
		{
			if (sprite != null)
			{
				this._sprite[loadObjectData._objectType][loadObjectData.ObjectId] = sprite;
			}
			this._loadingTask.Remove(loadObjectData);
			if (loadObjectData._callback != null)
			{
				loadObjectData._callback(loadObjectData._objectType, loadObjectData._objectId, loadObjectData._format);
			}
		}

		/// <summary>
		/// True only when a non-null sprite is stored, so keys that are queued or failed count as
		/// not loaded.
		/// </summary>
		public bool IsSpriteLoaded(int objectType, int objectId, ImageSize.Format format = ImageSize.Format.Default)
		{
			if (this._sprite.ContainsKey(objectType))
			{
				format = ObjectSprite.DefaultFormat(objectType, format);
				string key = LoadObjectData.StrObjectId(objectId, format);
				if (this._sprite[objectType].ContainsKey(key) && this._sprite[objectType][key] != null)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null both for unknown keys and for requests still in progress.
		/// </summary>
		public Sprite GetSprite(int objectType, int objectId, ImageSize.Format format = ImageSize.Format.Default)
		{
			if (this._sprite.ContainsKey(objectType))
			{
				format = ObjectSprite.DefaultFormat(objectType, format);
				string key = LoadObjectData.StrObjectId(objectId, format);
				if (this._sprite[objectType].ContainsKey(key))
				{
					return this._sprite[objectType][key];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the cached sprite at once, or returns null after queuing a load whose callback
		/// fires later.
		/// </summary>
		public Sprite LoadAsset(int objectType, int objectId, Action<int, int, ImageSize.Format> callback, ImageSize.Format format = ImageSize.Format.Default)
		{
			// CostumeBack is valid only for costumes (type 3) that have a background. Otherwise
			// nothing is queued and null is returned.
			if (format == ImageSize.Format.CostumeBack)
			{
				if (objectType != 3)
				{
					return null;
				}
				MasterCostumeRecord masterData = Singleton<MasterDataManager>.Instance.MasterCostume.Find(objectId);
				if (masterData.bg == 0)
				{
					return null;
				}
			}
			format = ObjectSprite.DefaultFormat(objectType, format);
			string text = LoadObjectData.StrObjectId(objectId, format);
			bool flag = false;
			if (this._sprite[objectType].ContainsKey(text))
			{
				if (this._sprite[objectType][text] != null)
				{
					return this._sprite[objectType][text];
				}
				// The key is present with a null value, meaning an earlier request is queued or in
				// flight.
				flag = true;
			}
			LoadObjectData loadObjectData = new LoadObjectData();
			loadObjectData._objectType = objectType;
			loadObjectData._objectId = objectId;
			loadObjectData._format = format;
			loadObjectData._callback = callback;
			if (this._loadingTask.Contains(loadObjectData))
			{
				return null;
			}
			// Folds the callbacks of already queued duplicates into this request and drops them,
			// so one load serves every caller. For example, two earlier queued calls for item 42
			// leave one task whose callback invokes all three.
			if (flag)
			{
				foreach (LoadObjectData queued in this._loadTask.FindAll((LoadObjectData temp) => temp.UniqueValue == loadObjectData.UniqueValue))
				{
					loadObjectData._callback = queued._callback + loadObjectData._callback;
				}
				this._loadTask.RemoveAll((LoadObjectData temp) => temp.UniqueValue == loadObjectData.UniqueValue);
			}
			// Inserting at the front makes the newest request load first.
			this._loadTask.Insert(0, loadObjectData);
			// Placeholder that marks the key as requested.
			this._sprite[objectType][text] = null;
			return null;
		}

		/// <summary>
		/// Typed wrappers fix the object type. Those that take a format resolve it with
		/// DefaultFormat, which LoadAsset then repeats without change.
		/// </summary>
		public Sprite LoadAssetItem(int itemId, Action<int, int, ImageSize.Format> callback, ImageSize.Format format = ImageSize.Format.Default)
		{
			format = ObjectSprite.DefaultFormat(4, format);
			return this.LoadAsset(4, itemId, callback, format);
		}

		public Sprite LoadAssetChara(int charaId, Action<int, int, ImageSize.Format> callback, ImageSize.Format format = ImageSize.Format.Default)
		{
			format = ObjectSprite.DefaultFormat(2, format);
			return this.LoadAsset(2, charaId, callback, format);
		}

		public Sprite LoadAssetCostume(int costumeId, Action<int, int, ImageSize.Format> callback)
		{
			return this.LoadAsset(3, costumeId, callback, ImageSize.Format.Default);
		}

		public Sprite LoadAssetCostumeBack(int costumeId, Action<int, int, ImageSize.Format> callback)
		{
			return this.LoadAsset(3, costumeId, callback, ImageSize.Format.CostumeBack);
		}

		public Sprite LoadAssetSkill(int skillId, Action<int, int, ImageSize.Format> callback, ImageSize.Format format = ImageSize.Format.Default)
		{
			format = ObjectSprite.DefaultFormat(7, format);
			return this.LoadAsset(7, skillId, callback, format);
		}

		public Sprite LoadAssetRecoveryItem(int itemId, Action<int, int, ImageSize.Format> callback)
		{
			return this.LoadAsset(9, itemId, callback, ImageSize.Format.Default);
		}

		public Sprite LoadAssetKeyItem(int itemId, Action<int, int, ImageSize.Format> callback)
		{
			return this.LoadAsset(10, itemId, callback, ImageSize.Format.Default);
		}

		public Sprite LoadAssetRoomItem(int roomItemId, Action<int, int, ImageSize.Format> callback, ImageSize.Format format = ImageSize.Format.Default)
		{
			format = ObjectSprite.DefaultFormat(8, format);
			return this.LoadAsset(8, roomItemId, callback, format);
		}
	}
}
