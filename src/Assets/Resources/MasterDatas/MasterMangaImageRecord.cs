/*
 * Holds one manga image row: columns 0, 1 and 2 become CutName, GameObjectName and ImagePath,
 * which MasterMangaImage joins into its key and path list.
 */
using UnityEngine;
using System;

namespace Allavo.Domain.Soccer
{
    public class MasterMangaImageRecord
    {
        public string CutName { get; private set; }
        public string GameObjectName { get; private set; }
        public string ImagePath { get; private set; }

        public MasterMangaImageRecord(string[] data)
        {
            this.CutName = System.Convert.ToString(data[0]);
            this.GameObjectName = System.Convert.ToString(data[1]);
            this.ImagePath = System.Convert.ToString(data[2]);
        }
    }
}
