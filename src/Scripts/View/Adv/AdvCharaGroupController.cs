/*
 * Keeps a pool of four AdvCharaView instances and routes script commands to the view whose stored
 * character identity matches. Init starts a coroutine that creates one view per frame, and
 * IsInited turns true only once all four exist; until then some array entries are null. Displaying
 * takes the first view not in use and does nothing when all four are taken. Every other command
 * finds its view by a linear search and does nothing when no view matches. Priority picks both the
 * parent transform a view is moved under and its scale.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Adv
{
	/// <summary>
	/// アドベンチャーキャラクター群管理
	/// </summary>
	public class AdvCharaGroupController : MonoBehaviour
	{
	    /// <summary>
	    /// Indexed directly by the script's priority, so every priority used must be a valid index;
	    /// new views start under index 0.
	    /// </summary>
	    [SerializeField]
	    private Transform[] _priorityParent;

		[SerializeField]
        private GameObject _charaViewArrayPrefab;
        
		private AdvCharaView[] _charaViewArray;

        /// <summary>
        /// The most characters that can be shown at once; a fifth display request finds no free
        /// view.
        /// </summary>
        private const int CHARA_VIEW_MAX_NUM = 4;

		private bool _isInited;

		public bool IsInited
		{
			get { return _isInited; }
		}
		/// <summary>
		/// Returns at once; callers must wait for IsInited before sending commands.
		/// </summary>
		public void Init()
		{
			StartCoroutine(InstantiateCharaView());
		}

		/// <summary>
		/// The array is allocated before the first yield, but each entry stays null until its frame
		/// comes.
		/// </summary>
		IEnumerator InstantiateCharaView()
		{
            _charaViewArray = new AdvCharaView[CHARA_VIEW_MAX_NUM];
            for (int i = 0; i < CHARA_VIEW_MAX_NUM; ++i)
            {
                // The prefab must carry an AdvCharaView component, or GetComponent returns null
                // and later commands fail on that entry.
                GameObject obj = Instantiate(_charaViewArrayPrefab, _priorityParent[0]);
                AdvCharaView view = obj.GetComponent<AdvCharaView>();
                _charaViewArray[i] = view;

                yield return null;
            }
			
			_isInited = true;
		}


        /// <summary>
        /// Sent to every view, including free ones, so a view keeps the image when it is reused
        /// later.
        /// </summary>
        public void SetEmotionImage(Texture2D image)
        {
            for (int i = 0, max = _charaViewArray.Length; i < max; ++i)
            {
                _charaViewArray[i].SetEmotionImage(image);
            }
        }

        /// <summary>
        /// Nothing checks for the character already being on screen, so showing it twice fills two
        /// views, and later searches reach the one with the lower index first.
        /// </summary>
        public void ScriptDisplayChara(Sprite image, int charaId, int month, int costumeId, float posX, float posY, int priority, int frameTime)
        {
            int freeIndex = SearchFreeViewIndex();
            if (freeIndex != -1)
            {
                Vector3 scale = GetScaleInPriority(priority);              
                // Moving the view under another priority parent changes where it sits in the UI
                // hierarchy, and so which characters draw over which.
                _charaViewArray[freeIndex].transform.SetParent(_priorityParent[priority]);
                _charaViewArray[freeIndex].ScriptDisplayChara(image, scale, charaId, month, costumeId, posX, posY, frameTime);
            }
            else
            {
                // 一見さんお断り
            }
        }

        /// <summary>
        /// Matches by charaId alone, so month and costume are ignored and the first view with that
        /// id is changed.
        /// </summary>
        public void ScriptChangePriority(int charaId, int priority)
        {
            int matchIndex = SearchMatchCharaIdIndex(charaId);
            if (matchIndex != -1)
            {
                Vector3 scale = GetScaleInPriority(priority);
                _charaViewArray[matchIndex].transform.SetParent(_priorityParent[priority]);
                _charaViewArray[matchIndex].ScriptChangePriority(scale);
            }
        }

        /// <summary>
        /// Moving needs all three of charaId, month and costumeId to match, as do the other
        /// commands that call SearchMatchIndex.
        /// </summary>
        public void ScriptMoveChara(int charaId, int month, int costumeId, float posX, float posY, int frameTime)
        {
            int matchIndex = SearchMatchIndex(charaId, month, costumeId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptMoveChara(posX, posY, frameTime);
            }
        }

        public void ScriptMoveCharaSpeed(int charaId, int month, int costumeId, float posX, float posY, float rateX, float rateY, int frameTime)
        {
            int matchIndex = SearchMatchIndex(charaId, month, costumeId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptMoveCharaSpeed(posX, posY, rateX, rateY, frameTime);
            }
        }

        public void ScriptHideChara(int charaId, int month, int costumeId, int frameTime)
        {
            int matchIndex = SearchMatchIndex(charaId, month, costumeId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptHideChara(frameTime);
            }
        }

        public void ScriptChangeFace(Sprite image, int charaId, int month, int costumeId, int faceId, float posX, float posY)
        {
            int matchIndex = SearchMatchIndex(charaId, month, costumeId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptChangeFace(image, posX, posY);
            }
        }

        public void ScriptPlayEmotion(int charaId, int month, int costumeId, float posX, float posY, int emotionType, int loopNum)
        {
            int matchIndex = SearchMatchIndex(charaId, month, costumeId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptPlayEmotion(posX, posY, emotionType, loopNum);
            }
        }

        public void ScriptStopEmotion(int charaId, int month, int costumeId, int emotionType)
        {
            int matchIndex = SearchMatchIndex(charaId, month, costumeId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptStopEmotion(emotionType);
            }
        }

        public void ScriptShakeChara(int charaId, int month, int costumeId, float shakePowerX, float shakePowerY, int frameTime)
        {
            int matchIndex = SearchMatchIndex(charaId, month, costumeId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptShakeChara(shakePowerX, shakePowerY, frameTime);
            }
        }

        public void ScriptShakeEndChara(int charaId, int month, int costumeId, int frameTime)
        {
            int matchIndex = SearchMatchIndex(charaId, month, costumeId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptShakeEndChara(frameTime);
            }
        }

        /// <summary>
        /// Like ScriptChangePriority, jumping matches on charaId alone.
        /// </summary>
        public void ScriptJump(int charaId, float power)
        {
            int matchIndex = SearchMatchCharaIdIndex(charaId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptJump(power);
            }
        }

        /// <summary>
        /// The face and blink sprites are passed straight through; the view supplies the face
        /// position itself.
        /// </summary>
        public void ScriptBlink(Sprite faceImage, Sprite blinkImage, int charaId, int month, int costumeId, int faceId, int interval)
        {
            int matchIndex = SearchMatchIndex(charaId, month, costumeId);
            if (matchIndex != -1)
            {
                _charaViewArray[matchIndex].ScriptBlink(faceImage, blinkImage, interval);
            }
        }


        /// <summary>
        /// 優先順位に応じた大きさを返す
        /// </summary>
        /// <param name="priority">優先順位</param>
        /// <returns>大きさ</returns>
        private Vector3 GetScaleInPriority(int priority)
        {
            // Only priority 5 gets the larger scale: priority 5 gives 0.8 on each axis, and any
            // other value, such as 2, gives 0.65.
            Vector3 ret = defaultScale;
            if (priority == 5)
            {
                ret = bigScale;
            }
            return ret;
        }

        /// <summary>
        /// 空いているキャラクタービューを格納したインデックスを返す
        /// </summary>
        /// <returns>配列インデックス</returns>
        private int SearchFreeViewIndex()
        {
            // A view stays in use during a fade-out and becomes free only when the fade completes.
            for (int i = 0, count = _charaViewArray.Length; i < count; ++i)
            {
                if (!_charaViewArray[i].isUse)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// キャラクターID情報が合致するキャラクタービューを格納したインデックスを返す
        /// </summary>
        /// <returns>配列インデックス</returns>
        private int SearchMatchCharaIdIndex(int charaId)
        {
            // Free views hold charaId -1, so a search for -1 would return a free view.
            for (int i = 0, count = _charaViewArray.Length; i < count; ++i)
            {
                if (_charaViewArray[i].IsMatch(charaId))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// キャラクター情報が合致するキャラクタービューを格納したインデックスを返す
        /// </summary>
        /// <returns>配列インデックス</returns>
        private int SearchMatchIndex(int charaId, int month, int costumeId)
        {
            for (int i = 0, count = _charaViewArray.Length; i < count; ++i)
            {
                if (_charaViewArray[i].IsMatch(charaId, month, costumeId))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null when no view holds the id; callers must check for that.
        /// </summary>
        public Transform SearchMatchCharaIdTransform(int charaId)
        {
            for (int i = 0, count = _charaViewArray.Length; i < count; ++i)
            {
                if (_charaViewArray[i].IsMatch(charaId))
                {
                    return _charaViewArray[i].transform;
                }
            }
            return null;
        }

        /// <summary>
        /// defaultScale matches the fixed 0.65 used by the bust-up controller.
        /// </summary>
        private Vector3 defaultScale = new Vector3(0.65f, 0.65f, 0.65f);
        private Vector3 bigScale = new Vector3(0.8f, 0.8f, 0.8f);
    }
}
