/*
 * Sizes for the item and costume image loaders; only S changes a file name.
 */
using UnityEngine;

namespace Allavo.Core {
	public class ImageSize {
		public enum Format {
			Default = -1,
			Normal = 0,
			S = 1,
			
			// 背番号付きのユニフォーム
			CostumeBack = 999
		}
	}
}
