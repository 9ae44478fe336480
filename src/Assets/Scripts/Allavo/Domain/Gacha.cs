/*
 * Wraps one gacha's master definition together with the current user's progress on it and the
 * daily counters of its paid group, and answers display, limit and lottery questions from them.
 * The public constructor takes only master data and fills the user and paid-daily records with
 * zeroed defaults, so every read works before any server state arrives. UpdateGacha and
 * UpdateGachaPayDaily later overwrite those records. Box contents live in two lists: master stock
 * per contentIndex and the user's hit counts per contentIndex, and remaining stock is derived by
 * subtracting one from the other. A negative limit means unlimited throughout the limit helpers.
 */
using System.Collections.Generic;

using Allavo.Infrastructure.WebAPI.Gacha;

namespace Allavo.Domain.Gacha
{
	public class Gacha
    {
        #region ConstValue
        /// <summary>
        /// The numbers are compared against the integer gachaType in master data, so changing them
        /// changes which gachas each Is...Gacha check accepts.
        /// </summary>
        private enum GachaType
        {
            Box = 1, //ボックスガチャ
            Rate = 2, //レートガチャ
            Select = 3, //セレクトガチャ
            Retry = 4, //リトライガチャ
        }

        /// <summary>
        /// Compared against the master consumeType integer by IsConsumeTypeSStar and
        /// IsConsumeTypeFree.
        /// </summary>
        private enum ConsumeType
        {
            SStar = 1,
            Free = 2,
        }
        #endregion

        #region Parameters
        /// <summary>
        /// Copied from the master array during construction and holds the full stock per
        /// contentIndex; this class does not change it afterwards.
        /// </summary>
        public List<MasterBoxGachaContentResponse> MasterBoxGachaContentResponses { get; private set; }    //ボックスガチャ
        /// <summary>
        /// The user's hit counts per contentIndex. UpdateBoxGacha merges into it, ResetBox empties
        /// it, and GetNum and GetTotalNum subtract it from the master stock.
        /// </summary>
        public List<BoxGachaContentResponse> BoxGachaContentResponses { get; private set; } //ボックスガチャ

        public List<MasterSelectGachaContentResponse> MasterSelectGachaContentResponse { get; private set;}

        /// <summary>
        /// Set once during construction. Most properties read straight through it, so it must not
        /// be null.
        /// </summary>
        private MasterGachaResponse _masterGacha;
        /// <summary>
        /// Non-null after construction: a default record is used when none is given, and
        /// UpdateGacha then mutates it field by field rather than replacing it.
        /// </summary>
        private GachaResponse _gacha;
        /// <summary>
        /// Each UpdateGachaPayDaily call replaces this whole record; a default record stands in
        /// until the first call.
        /// </summary>
        private GachaPayDailyResponse _gachaPayDaily;

        public int GachaId { get { return _masterGacha.gachaId; } }
        public int gachaTypeId { get { return _masterGacha.gachaTypeId; } }
        /// <summary>
        /// ガチャ名 表示タイトル
        /// </summary>
        public string Name { get { return _masterGacha.name; } }
        /// <summary>
        /// タブ名
        /// </summary>
        private string _tabName ;
        /// <summary>
        /// Computed on first read and cached. The literal two-character sequence backslash-n in
        /// master data becomes a real line break.
        /// </summary>
        public string TabName
        {
            get
            {
                if (_tabName == null) { _tabName = _masterGacha.tabName.Replace("\\n", "\n"); }
                return _tabName;
            }
        }
        public string Description { get { return _masterGacha.description; } } //説明
        public int ConsumeNum { get { return _masterGacha.consumeNum; } } //消費ガチャコイン
        public int MultiRollCount { get { return _masterGacha.multiRollCount; } } //まとめガチャ数
        public int DailyLimitCount { get { return _masterGacha.dailyLimitCount; } } //デイリー回数
        public int TotalLimitCount { get { return _masterGacha.totalLimitCount; } } //全回数
        public int PayGroupId { get { return _masterGacha.payGroupId; } } //有料ガチャグループid
        public int PayDailySingleConsumeNum { get { return _masterGacha.paySingleConsumeNum; } } //有料ガチャ単発消費ガチャポイント
        public int PayDailySingleLimit { get { return _masterGacha.paySingleDailyLimit; } } //有料ガチャ単発制限
        public int PayDailyMultiConsumeNum { get { return _masterGacha.payMultiConsumeNum; } } //有料ガチャまとめ消費ガチャポイント
        public int PayDailyMultiLimit { get { return _masterGacha.payMultiDailyLimit; } } //有料ガチャまとめ制限
        public string BannerPath { get { return _masterGacha.bannerPath; } } //バナーURL
        /// <summary>
        /// Substitutes this gacha's id for the #GACHA_ID# placeholder. For example, a path ending
        /// in id=#GACHA_ID# for gacha 12 ends in id=12.
        /// </summary>
        public string HelpPath //ヘルプURL
        {
            get
            {
                string url = _masterGacha.helpPath;
                url = url.Replace("#GACHA_ID#", _masterGacha.gachaId.ToString());
                return url;
            }
        }

        public long StartTime { get { return _masterGacha.startTime; } } //開始時間
        /// <summary>
        /// Read from the user record, not the master. The default record copies the master end time
        /// until server state replaces it.
        /// </summary>
        public long EndTime { get { return _gacha.endTime; } } //終了時間 ユーザの終了

        public int RollCount { get { return _gacha.rollCount; } } //抽選数
        public int ResetCount { get { return _gacha.resetCount; } }                //リセット回数
        public int DailyRollCount { get { return _gacha.dailyRollCount; } }        //デイリーかいす

        public long DailyUpdatedAt { get { return _gacha.dailyUpdatedAt; } }

        /// <summary>
        /// 追加演出
        /// </summary>
        public string Omake
        {
            get { return _masterGacha.omake; }
        }

        /// <summary>
        /// 10回確認演出フラグ
        /// </summary>
        public int ExtraMultiConfrim
        {
            get { return _masterGacha.extraMultiConfirm; }
        }
        /// <summary>
        /// 追加ガチャ課金付随テキスト
        /// </summary>
        public string ExtraGachaAddText
        {
            get { return _masterGacha.extraGachaAddText; }
        }
        /// <summary>
        /// 追加ガチャ課金ボタンテキスト
        /// </summary>
        public string ExtraAddButtonText
        {
            get { return _masterGacha.extraAddButtonText; }
        }
        /// <summary>
        /// 追加ガチャ課金ボタン画像パス
        /// </summary>
        public string ExtraAddButtonPath
        {
            get { return _masterGacha.extraAddButtonPath; }
        }

        public MasterGachaContentResponse[] MasterGachaRetryGachaContentResponses{ get { return _masterGacha.masterRetryGachaContentResponses; } }

        /// <summary>
        /// Converts both unix times through TimeUtil, renders them as strings and passes them to
        /// IsTimeOfBetween with null as the third argument.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                System.DateTime start = Amazing.TimeUtil.ToDateTimeOffset(StartTime).DateTime;
                System.DateTime end = Amazing.TimeUtil.ToDateTimeOffset( EndTime).DateTime;
                return Amazing.TimeUtil.IsTimeOfBetween(start.ToString(), end.ToString(), null);
            }
        }

        /// <summary>
        /// Returns the paid-group roll count for the given day key. It uses the single counter when
        /// rollCount is 1 and the multi counter for any other value. A stored key for a different
        /// day yields 0, so counts from another day read as zero without any reset.
        /// </summary>
        public int GetGachaDailyRollCount(string daily, int rollCount)
        {
            if (_gachaPayDaily == null)
            {
                return 0;
            }
            if (_gachaPayDaily.daily != daily)
            {
                return 0;
            }
            if (rollCount == 1)
            {
                return _gachaPayDaily.singleRollCount;
            }
            else
            {
                return _gachaPayDaily.multiRollCount;
            }
        }
        #endregion

        #region Constracter
        public Gacha(MasterGachaResponse masterGacha)
        {
            Constracter(masterGacha, null, null);
        }

        /// <summary>
        /// Shared construction copies the master box and select arrays into lists, then installs
        /// the user and paid-daily records.
        /// </summary>
        private void Constracter(MasterGachaResponse masterGacha, GachaResponse gacha, GachaPayDailyResponse gacahPayDaily)
        {
            _masterGacha = masterGacha;

            MasterBoxGachaContentResponses = new List<MasterBoxGachaContentResponse>();
            for (int i = 0, len = _masterGacha.masterBoxGachaContentResponses.Length; i < len; i++)
            {
                var response = _masterGacha.masterBoxGachaContentResponses[i];
                MasterBoxGachaContentResponses.Add(response);
            }

            MasterSelectGachaContentResponse = new List<MasterSelectGachaContentResponse>();
            for (int i = 0, len = _masterGacha.masterSelectGachaContentResponses.Length; i < len; i++)
            {
                var response = _masterGacha.masterSelectGachaContentResponses[i];
                MasterSelectGachaContentResponse.Add(response);
            }

            // The order matters: both overloads fall back to values from _masterGacha, so it must
            // already be set.
            Constracter(gacha);
            Constracter(gacahPayDaily);
        }


        /// <summary>
        /// With null, builds a zeroed record for the current user that carries the master end time
        /// and an empty box array. In either case the box list is rebuilt from the record's array.
        /// </summary>
        private void Constracter(GachaResponse gacha)
        {
            if (gacha == null)
            {
                gacha = new GachaResponse();
                // Reads the global user, so a default record can only be built once GlobalData
                // holds a user.
                gacha.userId = Core.GlobalData.Instance.User.UserId;
                gacha.gachaId = _masterGacha.gachaId;
                gacha.endTime = _masterGacha.endTime;
                gacha.resetCount = 0;
                gacha.rollCount = 0;
                gacha.dailyRollCount = 0;
                gacha.dailyUpdatedAt = 0;
                gacha.boxGachaContentResponses = new BoxGachaContentResponse[0];
            }
            _gacha = gacha;

            BoxGachaContentResponses = new List<BoxGachaContentResponse>();
            for (int i = 0, len = _gacha.boxGachaContentResponses.Length; i < len; i++)
            {
                var response = _gacha.boxGachaContentResponses[i];
                BoxGachaContentResponses.Add(response);
            }
        }

        /// <summary>
        /// With null, creates a record keyed by the pay group id with zero counts and a placeholder
        /// day key. GetGachaDailyRollCount then returns 0 for any other key.
        /// </summary>
        private void Constracter(GachaPayDailyResponse response)
        {
            if (response == null)
            {
                response = new GachaPayDailyResponse();
                response.gachaId = _masterGacha.payGroupId;
                response.daily = "1970-01-01";
                response.singleRollCount = 0;
                response.multiRollCount = 0;
            }
            _gachaPayDaily = response;
        }
        #endregion

        #region Method

        /// <summary>
        /// Copies the scalar fields into the existing record, then merges each box entry by
        /// contentIndex. Entries absent from the response keep their previous hit counts.
        /// </summary>
        public void UpdateGacha(GachaResponse gacha)
        {
            _gacha.userId = gacha.userId;
            _gacha.gachaId= gacha.gachaId;
            _gacha.endTime = gacha.endTime;
            _gacha.resetCount = gacha.resetCount;
            _gacha.rollCount= gacha.rollCount;
            _gacha.dailyRollCount = gacha.dailyRollCount;
            _gacha.dailyUpdatedAt = gacha.dailyUpdatedAt;

            var boxGachaContentResponses = gacha.boxGachaContentResponses;
            for (int i = 0, len = boxGachaContentResponses.Length; i < len; i++)
            {
                var response = boxGachaContentResponses[i];
                UpdateBoxGacha(response);

            }
        }

        public void UpdateGachaPayDaily(GachaPayDailyResponse response)
        {
            Constracter(response);
        }

        /// <summary>
        /// Replaces the first entry with the same contentIndex, or appends when none matches. The
        /// list therefore holds one entry per index as long as it is fed only through here.
        /// </summary>
        public void UpdateBoxGacha(BoxGachaContentResponse response)
        {
            for (int i = 0, len = BoxGachaContentResponses.Count; i < len; i++)
            {
                if (BoxGachaContentResponses[i].contentIndex == response.contentIndex)
                {
                    BoxGachaContentResponses[i] = response;
                    return;
                }
            }

            BoxGachaContentResponses.Add(response);
        }

        /// <summary>
        /// These type checks read the master gachaType, not the gachaTypeId exposed by the property
        /// above.
        /// </summary>
        public bool IsRateGacha()
        {
            return _masterGacha.gachaType == (int)GachaType.Rate;
        }

        public bool IsBoxGacha()
        {
            return _masterGacha.gachaType == (int)GachaType.Box;
        }

        public bool IsSelectGacha()
        {
            return _masterGacha.gachaType == (int)GachaType.Select;
        }

        public bool IsRetryGacha()
        {
            return _masterGacha.gachaType == (int)GachaType.Retry;
        }


        public bool IsConsumeTypeSStar()
        {
            return _masterGacha.consumeType == (int)ConsumeType.SStar;
        }

        public bool IsConsumeTypeFree()
        {
            return _masterGacha.consumeType == (int)ConsumeType.Free;
        }


        /// <summary>
        /// Master stock for one content index; 0 when the index is not in the master box list.
        /// </summary>
        public int GetMaxNum(int contentIndex)
        {
            for (int i = 0, len = MasterBoxGachaContentResponses.Count; i < len; i++)
            {
                var response = MasterBoxGachaContentResponses[i];
                if (response.contentIndex == contentIndex)
                {
                    return response.num;
                }
            }

            return 0;
        }

		/// <summary>
		/// Sum of all master stock; for example, entries of 5, 3 and 2 give 10.
		/// </summary>
		public int GetTotalMaxNum()
		{
			int num = 0;
			for (int i = 0, len = MasterBoxGachaContentResponses.Count; i < len; i++)
			{
				var response = MasterBoxGachaContentResponses[i];
				num += response.num;
			}

			return num;
		}

        /// <summary>
        /// Remaining stock is master stock minus the user's hits for that index. For example, stock
        /// 5 with hitCount 2 leaves 3, and an index with no hit entry, such as right after
        /// ResetBox, returns the full 5.
        /// </summary>
        public int GetNum(int contentIndex)
        {
            int maxNum = GetMaxNum(contentIndex);
            for (int i = 0, len = BoxGachaContentResponses.Count; i < len; i++)
            {
                var response = BoxGachaContentResponses[i];
                if (response.contentIndex == contentIndex)
                {
                    return maxNum - response.hitCount;
                }
            }

            return maxNum;
        }

        /// <summary>
        /// Total master stock minus every recorded hit, including hits on indexes not in the master
        /// list. For example, a total of 10 with hits of 2 and 1 leaves 7.
        /// </summary>
        public int GetTotalNum()
        {
            int num = GetTotalMaxNum();
            for (int i = 0, len = BoxGachaContentResponses.Count; i < len; i++)
            {
                var response = BoxGachaContentResponses[i];
                num -= response.hitCount;
            }

            return num;
        }


        /// <summary>
        /// A negative (unlimited) daily limit is never over; otherwise the limit is over once no
        /// rolls remain.
        /// </summary>
        public bool IsDailyLimitOver(int rollCount = 1)
        {
            if (DailyLimitCount < 0)
            {
                return false;
            }

			int left = GetDailyLimitLeft();
            return left <= 0;
        }

        /// <summary>
        /// Limit minus today's rolls, clamped at 0; for example, limit 3 with 1 roll leaves 2. A
        /// negative (unlimited) limit also returns 0, so 0 here alone does not mean the limit is
        /// exhausted.
        /// </summary>
        public int GetDailyLimitLeft()
        {
			if (DailyLimitCount < 0) { 
				return 0;
			}
			int count = DailyRollCount;
			return UnityEngine.Mathf.Max(0, DailyLimitCount - count);
        }

		/// <summary>
		/// When a daily limit exists and TimeUtil.IsSameDaily says the stored update time is on a
		/// different day from now, this zeroes the local daily roll count and returns true.
		/// Otherwise it returns true whenever either paid-daily limit is positive, and false only
		/// when neither case applies.
		/// </summary>
		public bool IsUpdateDaily()
		{
            if (_masterGacha.dailyLimitCount > 0 && _gacha.dailyUpdatedAt != 0 && _gacha.dailyRollCount != 0)
            {
                bool sameDaily = Amazing.TimeUtil.IsSameDaily(_gacha.dailyUpdatedAt, Amazing.TimeUtil.GetNowUnixTime());
                if (!sameDaily)
                {
                    _gacha.dailyRollCount = 0;
                    return true;
				}
			}
			if (PayDailySingleLimit > 0 || PayDailyMultiLimit > 0) {
				return true;
			}
			return false;
		}

        /// <summary>
        /// Same rule as IsDailyLimitOver, applied to the lifetime roll count.
        /// </summary>
        public bool IsTotalLimitOver(int rollCount = 1)
        {
            if (TotalLimitCount < 0)
            {
                return false;
            }

			int left = GetTotalLimitLeft();
            return left <= 0;
        }

		/// <summary>
		/// For example, total limit 10 with RollCount 10 gives 0. A negative limit returns 0 as
		/// well.
		/// </summary>
		public int GetTotalLimitLeft()
        {
			if (TotalLimitCount < 0) { 
				return 0;
			}
            int count = RollCount;
			return UnityEngine.Mathf.Max(0, TotalLimitCount - count);
        }

        /// <summary>
        /// Clears only the user hit list, so GetNum returns the full master stock again. Non-box
        /// gachas are left untouched.
        /// </summary>
        public void ResetBox()
        {
            if (_masterGacha.gachaType == (int)GachaType.Box)
            {
                BoxGachaContentResponses.Clear();
            }
        }

		/// <summary>
		/// True when any resettable master entry (resetFlag non-zero) has no stock left. Only box
		/// gachas are checked.
		/// </summary>
		public bool isReset()
		{
            if (_masterGacha.gachaType == (int)GachaType.Box)
            {
                for (int i = 0, len = MasterBoxGachaContentResponses.Count; i < len; i++)
                {
                    var response = MasterBoxGachaContentResponses[i];
					if (response.resetFlag != 0 && GetNum(response.contentIndex) <= 0 ) {
						return true;
					}
                }
            }
			return false;
		}

        /// <summary>
        /// Weighted draw over the retry master entries, where each entry's num is its weight and
        /// excluded content indexes are skipped. For example, weights 5, 3 and 2 give a draw in
        /// 0..9 because Random.Range's int max is exclusive: 0-4 pick the first entry, 5-7 the
        /// second and 8-9 the third. Returns -1 when every entry is excluded or the weights sum to
        /// 0.
        /// </summary>
        public int lotRetryGacha(List<int> exclusionIndices)
        {
            var totalMaxNum = 0;
            int length = MasterGachaRetryGachaContentResponses.Length;
            for (int i = 0; i < length; i++)
            {
                var response = MasterGachaRetryGachaContentResponses[i];
                if (exclusionIndices != null && exclusionIndices.IndexOf(response.contentIndex) != -1)
                {
                    continue;
                }
                totalMaxNum += response.num;
            }
            var rnd = UnityEngine.Random.Range(0, totalMaxNum);
            var j = 0;
            for (int i = 0; i < length; i++)
            {
                var response = MasterGachaRetryGachaContentResponses[i];
                if (exclusionIndices != null && exclusionIndices.IndexOf(response.contentIndex) != -1)
                {
                    continue;
                }
                j += response.num;
                if (j > rnd)
                {
                    return response.contentIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Builds a new content response from the object fields of the first retry entry matching
        /// contentIndex. Returns null when none matches, for example for the -1 from lotRetryGacha.
        /// </summary>
        public GachaContentResponse getRetryGacha(int contentIndex)
        {
            for (int i = 0; i < MasterGachaRetryGachaContentResponses.Length; i++)
            {
                if (MasterGachaRetryGachaContentResponses[i].contentIndex == contentIndex)
                {
                    return new GachaContentResponse()
                    {
                        objectType = MasterGachaRetryGachaContentResponses[i].objectType,
                        objectId = MasterGachaRetryGachaContentResponses[i].objectId,
                        objectNum = MasterGachaRetryGachaContentResponses[i].objectNum
                    };
                }
            }
            return null;
        }


        /// <summary>
        /// A rollCount of 1 checks the single limit and any other value checks the multi limit. A
        /// negative limit is never over.
        /// </summary>
        public bool IsPayDailyLimitOver(string daily, int rollCount)
        {
            if (rollCount == 1)
            {
                if (PayDailySingleLimit < 0)
                {
                    return false;
                }
            }
            else
            {
                if (PayDailyMultiLimit < 0)
                {
                    return false;
                }
            }

            int left = GetPayDailyLimitLeft(daily, rollCount);
            return left <= 0;
        }

        /// <summary>
        /// Today's paid rolls come from GetGachaDailyRollCount, so a stale day key counts as 0. For
        /// example, single limit 3 with 1 roll today leaves 2. Negative limits return 0.
        /// </summary>
        public int GetPayDailyLimitLeft(string daily, int rollCount)
        {
            int count = GetGachaDailyRollCount(daily, rollCount);
			int limit = 0;

			if (rollCount == 1)
			{
				if (PayDailySingleLimit < 0)
				{
					return 0;
				}
				limit = PayDailySingleLimit;

			}
			else
			{
				if (PayDailyMultiLimit < 0)
				{
					return 0;
				}
				limit = PayDailyMultiLimit;
			}

			return UnityEngine.Mathf.Max(0, limit - count);
        }
        #endregion
    }
}
