/*
 * Wraps a migration response and decides whether its code counts as created. That needs a
 * response, a non-empty code, and TimeUtil.IsTimeOfBetween to accept the current time against the
 * valid time.
 */
using Amazing;
using Allavo.Infrastructure.WebAPI.Migration;

namespace Allavo.Domain.Migration
{
    public class UserMigration
    {
        private MigrationResponse _response;

        public UserMigration(MigrationResponse response)
        {
            _response = response;
        }

        /// <summary>
        /// Unlike IsCodeCreated, these getters dereference the response without a check and throw
        /// when it is null.
        /// </summary>
        public string Code
        {
            get { return _response.code; }
        }

        public string Pass
        {
            get { return _response.pass; }
        }

        public long ValidTime
        {
            get { return _response.validTime; }
        }

        public bool IsCodeCreated()
        {
            if (_response == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(_response.code) == true)
            {
                return false;
            }

            System.DateTime now = TimeUtil.GetNowDateTime().DateTime;
            System.DateTime expireTime = TimeUtil.ToDateTimeOffset(_response.validTime).DateTime;
            // Both times are turned into strings and passed with a null first argument. A false
            // result makes the code count as not created.
            if (false == TimeUtil.IsTimeOfBetween(null, expireTime.ToString(), now.ToString()))
            {
                return false;
            }



            return true;
        }
    }
}
