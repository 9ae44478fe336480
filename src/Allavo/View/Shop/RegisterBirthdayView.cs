using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Allavo.Core;
using Allavo.Infrastructure.WebAPI.Shop;
using Allavo.Scene;
using Amazing;
using Amazing.Audio;

namespace Allavo.View.Shop
{
    /// <summary>
    /// 誕生日（年齢区分）登録View
    /// </summary>
    class RegisterBirthdayView : ViewMonoBehaviour
    {
        [SerializeField] private Dropdown _yearDropdown;
        [SerializeField] private Dropdown _monthDropdown;

        private ShopScene _shopScene;
        private int _firstYear;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(ShopScene shopScene)
        {
            _shopScene = shopScene;

            // 今年から100年前までの年と12か月
            int nowYear = TimeUtil.GetNowDateTime().Year;
            // The list has 101 entries. Index 0 is this year minus 100 and the last index is this
            // year, so year = _firstYear + value.
            _firstYear = nowYear - 100;
            var years = new List<string>();
            for (int year = _firstYear; year <= nowYear; year++)
                years.Add(year + "年");
            var months = new List<string>();
            for (int month = 1; month <= 12; month++)
                months.Add(month + "月");
            _yearDropdown.ClearOptions();
            _yearDropdown.AddOptions(years);
            // 初期値は今年（最も厳しい利用制限の区分）
            _yearDropdown.value = years.Count - 1;
            _monthDropdown.ClearOptions();
            _monthDropdown.AddOptions(months);
        }

        /// <summary>
        /// 生年月から年齢区分を求める
        /// </summary>
        private static int GetAgeType(int birthYear, int birthMonth)
        {
            var now = TimeUtil.GetNowDateTime();
            // Only year and month are compared, so a birthday in the current month counts as
            // passed. In month 3, someone born in month 5 sixteen years earlier is 15.
            int age = now.Year - birthYear - (now.Month < birthMonth ? 1 : 0);
            if (age <= 15)
                return Define.AGE_TYPE_15;
            if (age <= 19)
                return Define.AGE_TYPE_16_19;
            return Define.AGE_TYPE_20;
        }

        /// <summary>
        /// 登録ボタンクリック
        /// </summary>
        public void OnClickRegisterButton()
        {
            Singleton<AudioManager>.Instance.PlaySE(DefineSE.CONFIRM);

            var requestParam = new ShopRegisterBirthdayAPIRequest();
            // Dropdown indices start at 0, so month index 0 means month 1.
            requestParam.ageType = GetAgeType(_firstYear + _yearDropdown.value, _monthDropdown.value + 1);
            var api = new ShopRegisterBirthdayAPI();
            api.Request(requestParam, (response) =>
            {
                // The age type stored is the one the server returns, not the one sent.
                PlayerPrefs.SetInt("AgeType", response.ageType);
                PlayerPrefs.Save();
                _shopScene.ChangeShopState(ShopScene.ShopState.BuySStar);
            });
        }
    }
}
