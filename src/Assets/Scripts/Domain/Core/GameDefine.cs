/*
 * Read-only wrapper over a GameDefineResponse holding game tuning values for practice stat
 * factors, a present favourite rate and a partner penalty. Each property reads the stored response
 * field at access time, so the values follow whatever that response object holds. The constructor
 * only stores the response.
 */
using UnityEngine;

using Amazing;
using Allavo.Infrastructure.WebAPI.Core;

namespace Allavo.Domain.Core {
    public class GameDefine {

        // 練習での、キャラクターにかかる係数1
        public int PracticeCharaStatusOne { 
            get { return _response.practiceCharaStatusOne;}
        }  

        // 練習での、キャラクターにかかる係数2
        public int PracticeCharaStatusTwo { 
            get { return _response.practiceCharaStatusTwo;}
        }  

        // 練習での、キャラクターにかかる係数3
        public int PracticeCharaStatusThree { 
            get { return _response.practiceCharaStatusThree;}
        }          

        // 練習での、キャラクターにかかるランクでの補正値
        public int PracticeCharaStatusUserRankBonus { 
            get { return _response.practiceCharaStatusUserRankBonus;}
        }  

        // プレゼントをあげた時にかかる特定キャラの好物補正
        public float LittlePresentFavoriteRate { 
            // This value is a float, unlike the integer practice values.
            get { return _response.littlePresentFavoriteRate;}
        }         

        // 本気のデビューマッチの特定キャラクターに他ハンデキャラと同時出撃した時のペナルティ
        public int PartnerCharaAllavo { 
            get { return _response.partnerCharaAllavo;}
        }          

        // 通信結果
        private GameDefineResponse _response;

        public GameDefine(GameDefineResponse response)
        {
            // Only a reference is stored, so the properties read the response object passed in
            // here.
            _response = response;
        }
    }
}
