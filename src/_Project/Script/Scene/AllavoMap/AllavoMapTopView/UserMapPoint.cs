/*
 * Shows the current user's MP in a text field, formatted with digit grouping.
 */
namespace Allavo.View.AllavoMap
{
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using Amazing.Unity;
    using Allavo.Domain.Core;
    using UniRx;
    using UniRx.Triggers;
    class UserMapPoint : ViewMonoBehaviour
    {
        [SerializeField] Text _userMapPointText;

        void Start()
        {
            // Checks every frame until GlobalData's User exists, and First then ends the stream,
            // so MP is written once here; later changes must go through UpdateUserMp.
            this.UpdateAsObservable().First(_ => GlobalData.Instance.User != null).Subscribe(_ =>
            {
                UpdateUserMp(GlobalData.Instance.User.MP);
            });
        }

        public void UpdateUserMp(int mp)
        {
            _userMapPointText.SetText("{0:#,0}", mp);
        }
    }
}
