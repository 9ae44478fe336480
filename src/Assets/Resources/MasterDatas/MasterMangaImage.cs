/*
 * Maps manga cut and game object names to image paths, reading tab-separated rows after the header
 * until the first blank line. Each row is filed under cutName + "/" + gameObjectName, which every
 * lookup rebuilds the same way. Distinct image paths are also kept in first-seen order for
 * getImagePathList. Lookups on an unknown key return null, or false for isExistenceKey.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Allavo.Domain.Soccer
{
    public class MasterMangaImage
    {
        private Dictionary<string,MasterMangaImageRecord> _records = new Dictionary<string, MasterMangaImageRecord>();
        private List<string> _imagePathList = new List<string>();

        public MasterMangaImage(string text)
        {
            this.Parse(text);
        }

        protected void Parse(string text)
        {
            string[] lines = text.Split(new string[] { "\n" }, StringSplitOptions.None);
            for (int index = 1; index < lines.Length; index++)
            {
                if (lines[index] == string.Empty)
                {
                    break;
                }

                string[] data = lines[index].Split('\t');

                MasterMangaImageRecord record = new MasterMangaImageRecord(data);
                string key = record.CutName+"/"+record.GameObjectName;

                // The path list is filled before the duplicate-key check, so a row whose key
                // repeats still adds its path.
                if(! this._imagePathList.Contains(record.ImagePath))
                {
                    this._imagePathList.Add(record.ImagePath);
                }

                // For a repeated key, the first row wins and later ones are ignored without error.
                if (this._records.ContainsKey (key)) {
                    continue;
                }

                _records.Add(key, record);
            }
        }

        public MasterMangaImageRecord Find(string cutName,string gameObjectName)
        {
            string key = cutName + "/" + gameObjectName;

            if(!this._records.ContainsKey(key))
            {
                return null;
            }

            return _records[key];
        }

        public string FindName(string cutName,string gameObjectName)
        {
            string key = cutName + "/" + gameObjectName;

            if(!this._records.ContainsKey(key))
            {
                return null;
            }

            string imagePath = this._records[key].ImagePath;
            // Example: "manga/cut01/face.png" has its last slash at 11, so index is 12 and the
            // name is "face.png". With no slash, index is 0 and the whole path is returned.
            int index = imagePath.LastIndexOf("/")+1;
            string imageName =  imagePath.Substring(index,imagePath.Length-index);

            return imageName;
        }

        //パス取得
        public string FindPath(string cutName,string gameObjectName)
        {
            string key = cutName + "/" + gameObjectName;

            if(!this._records.ContainsKey(key))
            {
                return null;
            }

            //ファイル名まで取得
            string imagePath = this._records[key].ImagePath;
            // Same index as in FindName, so "manga/cut01/face.png" yields "manga/cut01/" with its
            // trailing slash, and a path with no slash yields an empty string.
            int index = imagePath.LastIndexOf("/")+1;

            //imagePathから取得するに + 1 しているのでファイル名の前までいくディレクトリのパスのみ取得
            string ImagePathFolder =  imagePath.Substring(0,index);

            return ImagePathFolder;
        }

        //存在確認
        public bool isExistenceKey(string cutName,string gameObjectName)
        {
            string key = cutName + "/" + gameObjectName;

            if(this._records.ContainsKey(key))
            {
                return true;
            }

            return false;
        }

        public List<string> getImagePathList()
        {
            return this._imagePathList;
        }
    }
}
