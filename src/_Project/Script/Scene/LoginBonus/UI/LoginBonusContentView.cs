/*
 * Builds and plays the login bonus panel. Initialize must run first to wire the scroll list and
 * silence animation sounds. SetContents then maps the master day list onto LoginBonusContent
 * items, fills the scroll list, writes the title and reward message, and loads the character
 * bust-up, running its coroutines on the caller's MonoBehaviour. Play shows the panel, plays a
 * voice and a sound effect, and turns animation sounds back on; PlayVoice and StopVoice control
 * the voice afterwards.
 */
namespace Allavo.View.LoginBonus
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using UniRx;
    using Amazing;
    using Amazing.Unity;
    using Amazing.Audio;
    using Allavo.Core;
    using Allavo.Domain.Chara;
    using Allavo.Domain.Core;
    using Allavo.Domain.Gadget;
    using Allavo.Domain.LoginBonus;
    using Allavo.Infrastructure.WebAPI.LoginBonus;
    using Allavo.View.Adv;

    class LoginBonusContentView : ViewMonoBehaviour
    {
        [SerializeField] Text _titleText;
        [SerializeField] Text _messageText;
        [SerializeField] AdvCharaBustUpController _advCharaBustUpController;
        [SerializeField] Domain.Gadget.ScrollManager _contentsScrollManager;

        private Domain.LoginBonus.LoginBonus _loginBonus;

        private List<LoginBonusContent> _loginBonusContents = new List<LoginBonusContent>();

        private PlayAnimationSound _playAnimationSound;

        /// <summary>
        /// Alternates between 0 and 1 in PlayVoice for members; SetContents resets it so each new
        /// bonus starts from the same voice.
        /// </summary>
        private int _playVoiceIndex = 0;

        public void Initialize()
        {
            _contentsScrollManager.Initialize(20, 1, (_) =>{});
            _contentsScrollManager.SetMaxRows(5);
            // Each list object is bound to its LoginBonusContent and starts its own icon load as a
            // coroutine on this view.
            _contentsScrollManager.SetUpdateCallback((obj, objParam) =>
            {
                LoginBonusObjectView _loginBonusObjectView = obj.GetComponent<LoginBonusObjectView>();
                LoginBonusContent loginBonusContent = (LoginBonusContent)objParam;
                _loginBonusObjectView.SetContents(loginBonusContent);
                StartCoroutine(_loginBonusObjectView.LoadAsset());
            });
            _playAnimationSound = GetComponent<PlayAnimationSound>();
            // Animation sounds stay off until Play turns them on, so preparing the panel plays
            // none of them.
            _playAnimationSound.SetPlaySoundOff();
        }

        public void Play()
        {
            gameObject.SetActive(true);
            PlayVoice();
            AudioManager.Instance.PlaySE(49);
            _playAnimationSound.SetPlaySoundOn();
        }

        public IEnumerator SetContents(MonoBehaviour monoBehaviour, MasterLoginBonus masterLoginBonus, Domain.LoginBonus.LoginBonus loginBonus)
        {
            _loginBonus = loginBonus;
            _playVoiceIndex = 0;
            
            // Wraps the running login count into the bonus cycle: with getMaxLoginDay of 7, day 9
            // becomes (8 % 7) + 1 = 2 and day 7 stays 7.
            int loginDay = ((_loginBonus.loginDay - 1) % masterLoginBonus.getMaxLoginDay()) + 1;
            string getRewardObjectText = string.Empty;
            int getObjectIndex = 0;

            List<MasterLoginBonusContentResponse> masterLoginBonusContents = masterLoginBonus.getMasterLoginBonusContents();
            for (int i = 0; i < masterLoginBonusContents.Count; i++)
            {
                MasterLoginBonusContentResponse masterLoginBonusContent = masterLoginBonusContents[i];
                // Earlier days are marked as received and the matching day as received now; if no
                // entry matches, getObjectIndex stays 0 and the reward text stays empty.
                bool gotFlag = (masterLoginBonusContent.loginDay < loginDay);
                bool nowGetFlag = (masterLoginBonusContent.loginDay == loginDay);

                LoginBonusContent item = new LoginBonusContent(masterLoginBonusContent.loginDay, gotFlag, nowGetFlag, masterLoginBonusContent);
                if (nowGetFlag == true)
                {
                    Domain.Core.RewardObject rewardObject = new Domain.Core.RewardObject(masterLoginBonusContents[i].objectType, masterLoginBonusContents[i].objectId, masterLoginBonusContents[i].objectNum);
                    getRewardObjectText = Domain.Core.RewardObject.getObjectNameText(rewardObject.objectType, rewardObject.objectId, rewardObject.objectNum, masterLoginBonusContents[i].isPaySStarBuy);
                    if (masterLoginBonusContents[i].addObject != null)
                    {
                        // addObject lists extra rewards separated by |, with empty pieces dropped;
                        // each is parsed and its name appended after 、, so one main reward plus
                        // two extras yields three names.
                        string[] objects = masterLoginBonusContents[i].addObject.Split(new string[] { "|" }, System.StringSplitOptions.RemoveEmptyEntries);
                        foreach (string obj in objects)
                        {
                            Domain.Core.RewardObject rewardObject2 = new Domain.Core.RewardObject(obj);

                            getRewardObjectText += "、" + Domain.Core.RewardObject.getObjectNameText
                                (
                                     rewardObject2.objectType
                                    ,rewardObject2.objectId
                                    ,rewardObject2.objectNum
                                    ,masterLoginBonusContents[i].isPaySStarBuy
                                );
                        }
                    }

                    getObjectIndex = i;
                }

                _contentsScrollManager.AddObject(item, false);
                _loginBonusContents.Add(item);
            }

            // The scroll position is set and scrolling started only after every object's update
            // callback has finished, so today's entry is already filled in when it is brought into
            // view.
            yield return monoBehaviour.StartCoroutine(_contentsScrollManager.CallUpdateCallbackAllCoroutine());

            _contentsScrollManager.SetScrollPosFromIndex(getObjectIndex);
            
            _contentsScrollManager.StartScroll();

            _titleText.text = string.Format("{0} {1}日目！", masterLoginBonus.name, loginDay);
            _messageText.text = string.Format("{0}日目のログインボーナスにより\n<color=#ff40ff>{1}</color>を獲得しました！", loginDay, getRewardObjectText);
            yield return monoBehaviour.StartCoroutine(LoadAsset());
        }

        public IEnumerator LoadAsset()
        {
            yield return StartCoroutine(LoadAdvChara(_loginBonus.charaId));
        }

        /// <summary>
        /// A costume of -1 means the character's current costume from GlobalData; when its Month
        /// and No are both 0, it is switched to the GK form if team 1 lists the character as GK.
        /// </summary>
        private IEnumerator LoadAdvChara(int charaId, int costume = -1)
        {
            CostumeId costumeId;

            if (costume == -1)
            {
                Domain.Chara.Chara chara = GlobalData.Instance.CharaList.GetChara(charaId);
                costumeId = new CostumeId(chara.Costume.CostumeId);

                if (costumeId.Month == 0 && costumeId.No == 0)
                {
                    // GKかどうか取る.
                    Domain.Team.Team team = GlobalData.Instance.TeamList.GetTeamByTeamId(1);
                    if (team.IsGK(charaId)) costumeId.ChangeGK();
                }
            }
            else
            {
                costumeId = new CostumeId(costume);
            }

            // The three entries are loaded one after another, and DisplayChara is called with the
            // same three values only after all have been loaded.
            yield return _advCharaBustUpController.EntryCharaImage(costumeId.CharaId, costumeId.Month, costumeId.No, 0);
            yield return _advCharaBustUpController.EntryCharaImage(costumeId.CharaId, costumeId.Month, costumeId.No, 1);
            yield return _advCharaBustUpController.EntryCharaImage(costumeId.CharaId, costumeId.Month, costumeId.No, 4);
            _advCharaBustUpController.DisplayChara(costumeId.CharaId, costumeId.Month, costumeId.No, 0, 1, 4);
        }

        public void PlayVoice()
        {
            AudioManager.Instance.StopAllVOICE();
            // Members alternate between two voice ids on successive calls, the first call after
            // SetContents giving index 1 and so "010001"; non-members always get the third id.
            if (_loginBonus.isMember != 0)
            {
                _playVoiceIndex = ((_playVoiceIndex + 1) % 2);

                string voiceId  = _playVoiceIndex == 0 ? "010000" : "010001";
                int index = CriAudioAssetManager.Instance.GetVoiceIndexFromCharaId(_loginBonus.charaId, voiceId);
                CriAudioAssetManager.Instance.LoadNonUseMonoBehaviour(AudioTypeEnum.VOICE, index, true);
            }
            else
            {
                int index2 = CriAudioAssetManager.Instance.GetVoiceIndexFromCharaId(_loginBonus.charaId, "010002");
                CriAudioAssetManager.Instance.LoadNonUseMonoBehaviour(AudioTypeEnum.VOICE, index2, true);
            }
        }

        public void StopVoice()
        {
            AudioManager.Instance.StopAllVOICE();
        }
    }
}
