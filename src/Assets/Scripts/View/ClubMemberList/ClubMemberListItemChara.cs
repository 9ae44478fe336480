/*
 * Shows one club member's card in a list, with stats, costume, skills and a portrait, and opens
 * the member scene when tapped. A caller sets the id with ApplyCharaId and then calls Refresh,
 * which reads the chara from GlobalData and its name from master data. The portrait loads
 * asynchronously, and the _loadedCharaImage flag both stops repeat loads and blocks the tap until
 * the sprite has arrived.
 */
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Domain.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.ClubMemberList
{
    public class ClubMemberListItemChara : MonoBehaviour
    {
		[SerializeField]
        private Image _charaImage;

		[SerializeField]
		private Text _charaNameText;

		[SerializeField]
		private Text _statusShootText;

		[SerializeField]
		private Text _statusDribbleText;

		[SerializeField]
		private Text _statusPassText;

		[SerializeField]
		private Text _statusDefenseText;

		[SerializeField]
		private Text _costumeText;

		[SerializeField]
		private GameObject _costumeGroupLvObject;

		[SerializeField]
		private Text _costumeLvText;

		[SerializeField]
		private Slider _costumeLvSlider;

		[SerializeField]
		private Text _fieldSkill1Text;

		[SerializeField]
		private Text _fieldSkill2Text;

		[SerializeField]
		private Text _benchSkillText;

		/// <summary>
		/// Set only by ApplyCharaId; Refresh and OnClickButton both read it, so it must be applied
		/// before either is called.
		/// </summary>
		private int _charaId;
		/// <summary>
		/// Once true it is never reset, so later Refresh calls keep the first portrait even if the
		/// id changes.
		/// </summary>
		private bool _loadedCharaImage;

		public void ApplyCharaId(int charaId)
		{
			_charaId = charaId;
		}
		
        public void Refresh()
        {
	        var chara = GlobalData.Instance.CharaList.GetChara( _charaId );

            string charaName = MasterDataManager.Instance.MasterCharaProfile.GetCharaName(_charaId);
            LoadCharaImage(_charaId);

	        _charaNameText.SetText( charaName );
	        _statusShootText.SetText( chara.Shoot.ToString() );
	        _statusDribbleText.SetText( chara.Dribble.ToString() );
	        _statusPassText.SetText( chara.Pass.ToString() );
	        _statusDefenseText.SetText( chara.Defense.ToString() );
	        _costumeText.SetText( chara.Costume.Name );
	        _costumeLvText.SetText( chara.Costume.GetLvText() );
	        // A WazaId of zero or less hides the level group; any positive id shows it and fills
	        // the slider from GetLvExpRate.
	        if( chara.Costume.WazaId <= 0 )
	        {
				if( _costumeGroupLvObject.activeSelf ) _costumeGroupLvObject.SetActive(false);
	        }
	        else
	        {
				if( !_costumeGroupLvObject.activeSelf ) _costumeGroupLvObject.SetActive(true);
				_costumeLvSlider.value = chara.Costume.GetLvExpRate();
	        }
	        _fieldSkill1Text.SetText( GetSkillName( chara.FieldSkill_1 ) );
	        _fieldSkill2Text.SetText( GetSkillName( chara.FieldSkill_2 ) );
	        _benchSkillText.SetText( GetSkillName( chara.BenchSkill ) );
        }

		private string GetSkillName(Domain.Chara.Skill charaSkill)
		{
			var name = string.Empty;
			// Prefers the name from the global skill list, and falls back to the name stored on
			// the chara's own skill when that lookup returns null.
			var skill = Domain.Core.GlobalData.Instance.SkillList.GetSkill( charaSkill.SkillId );
			if( skill == null )
			{
				name = charaSkill.SkillName;
			}
			else
			{
				name = skill.SkillName;			
			}
			return name;
		}

		private void LoadCharaImage( int charaId )
		{
			if( _loadedCharaImage ) return;

		    // Keeps the image transparent until the callback assigns the new sprite.
		    _charaImage.color = Color.clear;

            GameAssetManager.Instance.LoadCharaBustupImage(charaId, (sprite) =>
            {
				_charaImage.sprite = sprite;
				_charaImage.color = Color.white;
                _charaImage.SetNativeSize();

				RectTransform rt = _charaImage.GetComponent<RectTransform>();
				// Applied after SetNativeSize, which resets the size to the sprite's own, so the
				// scale and the y of -50 fit the bust-up into the card.
				rt.localScale = new Vector3(0.9f, 0.9f, 1f);
				Vector3 pos = rt.localPosition;
				pos.y = -50;
				rt.localPosition = pos;

				// Set only inside the callback, so until the sprite arrives a second Refresh
				// requests the image again.
				_loadedCharaImage = true;
            });
		}

		public void OnClickButton()
		{
			// The sound plays on every tap, even when navigation is skipped below.
			AudioManager.Instance.PlaySE((int)AudioInfo.SE.OK);

			if( !_loadedCharaImage ) return;

			var manager = AllavoSceneManager.Instance;
			// The detail scene receives the id through this scene argument rather than a direct
			// reference.
			manager.AddSceneArg<int>( SceneArg.ClubMember_CharaId, _charaId );
			manager.LoadScene( "Clubmember", false );
		}
    }
}
