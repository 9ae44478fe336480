/*
 * Holds the gacha entities built from master data, ordered by the master sort value and then by
 * gacha id, and routes server updates to them. Master updates replace an entity outright, while
 * user-state and paid-daily updates are passed into the existing entity, so master data must be
 * loaded before user state is applied. Paid-daily responses are matched by pay group id rather
 * than gacha id.
 */
using System;
using System.Collections.Generic;

using Allavo.Infrastructure.WebAPI.Gacha;

namespace Allavo.Domain.Gacha
{
    public class GachaList
    {
        #region Parameters
        private List<Domain.Gacha.Gacha> _gachas = new List<Domain.Gacha.Gacha>();

        #endregion

        #region Constracter
        public GachaList(MasterGachaResponse[] gachas)
        {
            List<MasterGachaResponse> list = new List<MasterGachaResponse>(gachas);

			// Sorts ascending by sort, with ties broken by ascending gachaId. For example, sort
			// 1/id 7 comes before sort 1/id 9, which comes before sort 2/id 3.
			list.Sort((MasterGachaResponse a, MasterGachaResponse b) => {
				if(a.sort != b.sort){
                    return a.sort - b.sort;
				}
				return a.gachaId - b.gachaId;
			});

			for (int i = 0, len = list.Count; i < len; i++) {
                var gacha = new Domain.Gacha.Gacha(list[i]);
                _gachas.Add(gacha);
            }
        }
        #endregion

        #region Method

        public int GetGachaNum()
        {
            return _gachas.Count;
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by callers affect this object.
        /// </summary>
        public List<Domain.Gacha.Gacha> GetGachas()
        {
            return _gachas;
        }

        /// <summary>
        /// Out-of-range indexes, including negatives, give null.
        /// </summary>
        public Domain.Gacha.Gacha GetGachaByIndex(int index)
        {
            if (_gachas.Count > index && 0 <= index)
            {
                return _gachas[index];
            }

            return null;
        }

        public Domain.Gacha.Gacha GetGachaByGachaId(int gachaId)
        {
            for (int i = 0; i < _gachas.Count; i++)
            {
                if (_gachas[i].GachaId == gachaId)
                {
                    return _gachas[i];
                }
            }

            return null;
        }


        /// <summary>
        /// The new entity starts with default user and paid-daily state, so progress held by the
        /// replaced entity is gone until fresh responses are applied. Unknown ids are appended
        /// after the sorted entries.
        /// </summary>
        public void UpdateGacha(MasterGachaResponse masterGacha)
        {
            var gcacha = new Domain.Gacha.Gacha(masterGacha);

            bool isUpdate = false;
            for (int i = 0; i < _gachas.Count; i++)
            {
                if (_gachas[i].GachaId == masterGacha.gachaId)
                {
                    _gachas[i] = gcacha;
                    isUpdate = true;
                    break;
                }
            }

            if (!isUpdate)
            {
                _gachas.Add(gcacha);
            }
        }

		/// <summary>
		/// Updates every entity whose id matches, whereas the single-response overload stops at the
		/// first match.
		/// </summary>
		public void UpdateGachas(GachaResponse[] gachas)
		{
			for(int i = 0; i < gachas.Length; i++) {
			  for(int j = 0; j < _gachas.Count; j++) {
			  	if (_gachas[j].GachaId == gachas[i].gachaId) {
			  		_gachas[j].UpdateGacha(gachas[i]);
			    }
			  }
			}
		}

		public void UpdateGacha(GachaResponse gacha)
		{
			for(int i = 0; i < _gachas.Count; i++) {
				if (_gachas[i].GachaId == gacha.gachaId) {
					_gachas[i].UpdateGacha(gacha);
					return;
				}
			}
		}

		/// <summary>
		/// One response can update several gachas that share a pay group; the single version below
		/// stops at the first match.
		/// </summary>
		public void UpdateGachaPayDailies(GachaPayDailyResponse[] responses)
		{
			for(int i = 0; i < responses.Length; i++) {
				for(int j = 0; j < _gachas.Count; j++) {
			  		if (_gachas[j].PayGroupId == responses[i].gachaId) {
			  			_gachas[j].UpdateGachaPayDaily(responses[i]);
			    	}
			  	}
			}
		}

        public void UpdateGachaPayDaily(GachaPayDailyResponse response)
        {
            for (int i = 0; i < _gachas.Count; i++)
            {
                if (_gachas[i].PayGroupId == response.gachaId)
                {
                    _gachas[i].UpdateGachaPayDaily(response);
                    return;
                }
            }
        }

        /// <summary>
        /// Stops after the first matching id, and non-box gachas ignore the reset.
        /// </summary>
        public void ResetBoxGacha(int gachaId)
        {
            for (int i = 0; i < _gachas.Count; i++)
            {
                if (_gachas[i].GachaId == gachaId)
                {
                    _gachas[i].ResetBox();
                    break;
                }
            }
        }

        #endregion
    }
}
