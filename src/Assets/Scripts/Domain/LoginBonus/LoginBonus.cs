/*
 * Wraps a login bonus response from the server and exposes its fields read-only. These are the
 * ids, the consecutive login day, the next bonus time, the creation and update times, the
 * character to show and the member flag. Each access reads from the stored response, which is
 * never replaced after construction.
 */
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.LoginBonus;

namespace Allavo.Domain.LoginBonus
{
    public class LoginBonus
    {
        /// <summary>
        /// Set once in the constructor; a null response makes every property throw on read.
        /// </summary>
        private LoginBonusResponse _loginBonus;
        
        public LoginBonus(LoginBonusResponse loginBonus)
        {
            _loginBonus = loginBonus;
        }
        
        /// <summary>
        /// ユーザーID
        /// </summary>
        public int UserId
        {
            get { return _loginBonus.userId; }
        }
        
        /// <summary>
        /// ログインボーナスID
        /// </summary>
        public int loginBonusId
        {
            get { return _loginBonus.loginBonusId; }
        }
        
        /// <summary>
        /// 連続ログイン日数(0は初回)
        /// </summary>
        public int loginDay
        {
            get { return _loginBonus.loginDay; }
        }
        
        /// <summary>
        /// 次回ログボ日数　サーバー現時刻 + past_reset_minute + resetLoginTime
        /// </summary>
        public long nextTime
        {
            // Passed through as the raw long from the response without any unit conversion.
            get { return _loginBonus.nextTime; }
        }
        
        /// <summary>
        /// 初ログインボーナス追加時刻
        /// </summary>
        public long createdAt
        {
            get { return _loginBonus.createdAt; }
        }
        
        /// <summary>
        /// 最終更新時刻
        /// </summary>
        public long updatedAt
        {
            get { return _loginBonus.updatedAt; }
        }
        
        /// <summary>
        /// 表示するキャラ
        /// </summary>
        public int charaId
        {
            get { return _loginBonus.charaId; }
        }
        
        /// <summary>
        /// メンバーフラグ
        /// </summary>
        public int isMember
        {
            // Kept as the raw int from the response rather than converted to a bool.
            get { return _loginBonus.isMember; }
        }
    }
}
