/*
 * Describes one day's entry of a login bonus: the day number and flags passed to the constructor,
 * plus a reward taken from a master content response. The RewardObject is created on first access
 * from the response's object type, id and number, and the same instance is reused afterwards.
 */
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI;
using Allavo.Infrastructure.WebAPI.LoginBonus;

namespace Allavo.Domain.LoginBonus
{
    public class LoginBonusContent
    {
        /// <summary>
        /// Null until RewardObject is first read; from then on the same instance is returned.
        /// </summary>
        private RewardObject _rewardObject;
        
        private MasterLoginBonusContentResponse _contentResponse;

        /// <summary>
        /// ログインボーナス内容
        /// </summary>
        /// <param name="loginDay">連続ログイン日数(0は初回)</param>
        /// <param name="gotFlag">取得しているかのフラグ</param>
        /// <param name="nowGetFlag">今回の取得フラグ</param>
        /// <param name="response"></param>
        public LoginBonusContent(int loginDay, bool gotFlag, bool nowGetFlag, MasterLoginBonusContentResponse response)
        {
            LoginDay = loginDay;
            GotFlag = gotFlag;
            NowGetFlag = nowGetFlag;
            // Only stored here; the RewardObject is built later, so a null response fails on the
            // first reward access, not at construction.
            _contentResponse = response;
        }
        
        /// <summary>
        /// 連続ログイン日数(0は初回)
        /// </summary>
        public int LoginDay { get; private set; }

        /// <summary>
        /// 取得しているかのフラグ
        /// </summary>
        public bool GotFlag { get; private set; }

        /// <summary>
        /// 今回の取得フラグ
        /// </summary>
        public bool NowGetFlag { get; private set; }
        
        public RewardObject RewardObject
        {
            get
            {
                // Lazy creation on first access: later reads reuse the cached object instead of
                // building a new one.
                if (_rewardObject == null)
                {
                    _rewardObject = new RewardObject(_contentResponse.objectType, _contentResponse.objectId, _contentResponse.objectNum);
                }
                return _rewardObject;
            }
        }
    }
}
