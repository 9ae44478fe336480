/*
 * Lets the player swap one of a character's three equipped skills: two field slots and one bench
 * slot, kept in that order in _skillIds. Start reads scene arguments, fills in defaults and copies
 * the character's current skills. It then fills both skill lists and shows the one for the slot
 * being edited. Choosing a slot goes through OnCkickChangeSkill and RefreshAll. Choosing a skill
 * goes through ShowConfirmWindow and SetSkillId, which change only the local array. The server is
 * updated once, when the scene ends: RequestSkillAPI sends all three ids and writes the reply back
 * to the character, and IsEndSceneOK holds the scene until that finishes.
 */
using System.Collections.Generic;
using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using Allavo.Core;
using Allavo.Data.Master;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Skill;
using Allavo.View.Common;
using Allavo.View.Skill;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.Scene
{
	public class SkillScene : SceneBase
	{
		[SerializeField]
		private Image _bgImage;

		[SerializeField]
		private GameObject _maskGuard;

		[SerializeField]
		private SkillListView _fieldSkillListView;

		[SerializeField]
		private SkillListView _benchSkillListView;

		[SerializeField]
		private SkillPopUpWindowView _popUpWindow;

		[SerializeField]
		private FooterInfoBar _footerInfoBar;

		[SerializeField]
		private SkillEquipView[] _equipSkill;

		private Chara _chara;

		/// <summary>
		/// Field slot number, 1 or 2, of the field slot being edited.
		/// </summary>
		private int _fieldSkillNum;

		private int _changeSkillType;

		/// <summary>
		/// Index into _skillIds of the slot highlighted in the equip views: 0 or 1 for field slots,
		/// 2 for the bench slot.
		/// </summary>
		private int _selectedIndex;

		private MasterDataManager _masterData;

		private GlobalData _grobalData;

		private MasterSkillRecord _selectMasterSkill;

		/// <summary>
		/// Set only in Start, and only when a field slot is being edited; otherwise it stays -1
		/// when sent to the server.
		/// </summary>
		private int _setFieldSkillId = -1;

		/// <summary>
		/// Index 0 is field slot 1, index 1 is field slot 2, index 2 is the bench skill.
		/// </summary>
		private int[] _skillIds = new int[ 3 ];

		private int _skillIndex = -1;

		/// <summary>
		/// Set by RequestSkillAPI once the server reply has been applied; IsEndSceneOK reports it.
		/// </summary>
		private bool _isLoadEnd;

		private string _backScene;

		public const int SkillTypeField = 1;

		public const int SkillTypeBench = 2;

		public int SkillType
		{
			get;
			private set;
		}

		private System.Collections.IEnumerator Start()
		{
			( SingletonMonoBehaviour<Loading>.Instance ).Show( 0f );
			yield return Initialize();

			_footerInfoBar.Initialize(
				( SingletonMonoBehaviour<AllavoSceneManager>.Instance ).GetSceneName()
			);

			// BGM
			bool changeBGM = false;
			// BGM 2 starts loading only if it is not already playing. It is played further down,
			// after loading finishes.
			if( Singleton<AudioManager>.Instance.IsPlayingBGM( 2 ) == false )
			{
				changeBGM = true;
				StartCoroutine(
					( SingletonMonoBehaviour<CriAudioAssetManager>.Instance ).LoadBGM( 2, false, null )
				);
			}

			_maskGuard.SetActive( false );

			AllavoSceneManager sceneManager = ( SingletonMonoBehaviour<AllavoSceneManager>.Instance );
			int charaId = sceneManager.GetSceneArg<int>( SceneArg.Skill_CharaId, 0 );
			// A missing or zero argument defaults to character 1, field slot 1 and the field skill
			// type.
			if( charaId == 0 )
			{
				charaId = 1;
			}
			_fieldSkillNum = sceneManager.GetSceneArg<int>( SceneArg.Skill_FieldSkillNum, 0 );
			if( _fieldSkillNum == 0 )
			{
				_fieldSkillNum = 1;
			}
			_masterData = Singleton<MasterDataManager>.Instance;
			_grobalData = GlobalData.Instance;
			_chara = _grobalData.CharaList.GetChara( charaId );
			_skillIds[ 0 ] = _chara.FieldSkill_1.SkillId;
			_skillIds[ 1 ] = _chara.FieldSkill_2.SkillId;
			_skillIds[ 2 ] = _chara.BenchSkill.SkillId;

			_changeSkillType = sceneManager.GetSceneArg<int>( SceneArg.Skill_ChangeSkillType, 0 );
			if( _changeSkillType == 0 )
			{
				_changeSkillType = SkillTypeField;
			}

			SetSelectedIndex( _changeSkillType, _fieldSkillNum );

			// Example: change type 1 with field slot 2 gives skillId = _skillIds[1] and
			// _skillIndex 1. Any type other than 1 selects the bench slot, index 2.
			int skillId = -1;
			if( _changeSkillType == 1 )
			{
				SkillType = 1;
				if( _fieldSkillNum == 1 )
				{
					skillId = _skillIds[ 0 ];
					_skillIndex = 0;
				}
				else
				{
					skillId = _skillIds[ 1 ];
					_skillIndex = 1;
				}
				_setFieldSkillId = skillId;
			}
			else
			{
				SkillType = 2;
				skillId = _skillIds[ 2 ];
				_skillIndex = 2;
			}

			yield return StartCoroutine( LoadAsset() );

			_selectMasterSkill = _masterData.MasterSkill.Find( skillId );

			_fieldSkillListView.InitView( this );
			_benchSkillListView.InitView( this );

			// The first call fills the field list for the current slot. Passing -1 falls to the
			// default case and fills the bench list.
			CreateSkillList( _fieldSkillNum );
			CreateSkillList( -1 );

			if( SkillType == 1 )
			{
				_fieldSkillListView.gameObject.SetActive( true );
				_benchSkillListView.gameObject.SetActive( false );
			}
			else
			{
				_fieldSkillListView.gameObject.SetActive( false );
				_benchSkillListView.gameObject.SetActive( true );
			}

			_popUpWindow.Initialize();

			// BGM
			if( changeBGM )
			{
				// Waits until the BGM load started above completes before stopping other tracks
				// and playing it.
				while( SingletonMonoBehaviour<CriAudioAssetManager>.Instance.IsLoaded() == false )
				{
					yield return null;
				}
				Singleton<AudioManager>.Instance.StopAllBGM();
				Singleton<AudioManager>.Instance.PlayBGM( 2 );
			}
			// The back-scene argument is read and deleted so it does not carry over; "Clubmember"
			// is the default.
			_backScene = sceneManager.GetSceneArgAndDelete<string>( SceneArg.Skill_BackScene, null );
			if( _backScene == null )
			{
				_backScene = "Clubmember";
			}

			// Arguments are skill type, then field slot number (0 for the bench), then the id and
			// the highlighted index.
			_equipSkill[ 0 ].SetSkillData( this, 1, 1, _skillIds[ 0 ], _selectedIndex );
			_equipSkill[ 1 ].SetSkillData( this, 1, 2, _skillIds[ 1 ], _selectedIndex );
			_equipSkill[ 2 ].SetSkillData( this, 2, 0, _skillIds[ 2 ], _selectedIndex );

			// An empty first field slot (id 0 or less) disables the second slot's button.
			// SetSkillId enables it again once slot 1 is filled.
			if( _skillIds[ 0 ] <= 0 )
			{
				Button btn = _equipSkill[ 1 ].GetComponent<Button>();
				btn.enabled = false;
			}
			( SingletonMonoBehaviour<Loading>.Instance ).Hide( 0.5f );
		}

		public override void OnSceneEnd()
		{
			base.OnSceneEnd();

			// Saving starts only here, so every skill change made on this screen is sent in one
			// request.
			StartCoroutine( RequestSkillAPI() );
		}

		public override bool IsEndSceneOK()
		{
			if( _isLoadEnd )
			{
				return true;
			}
			return false;
		}

		public System.Collections.IEnumerator LoadAsset()
		{
			int bgId =
				( SingletonMonoBehaviour<BgAssetManager>.Instance ).GetBgId( BgBaseId.Classroom );
			yield return
				( SingletonMonoBehaviour<BgAssetManager>.Instance ).LoadAsset(
				bgId,
				( Sprite asset ) => {
					_bgImage.sprite = asset;
				}
				);
		}

		private System.Collections.IEnumerator RequestSkillAPI()
		{
			// Joins the three ids with commas, e.g. {12, 0, 30} becomes "12,0,30".
			string changeSkillIds = string.Empty;
			for( int i = 0; i < _skillIds.Length; i++ )
			{
				if( i == 0 )
				{
					changeSkillIds = _skillIds[ i ].ToString();
				}
				else
				{
					changeSkillIds = changeSkillIds + "," + _skillIds[ i ].ToString();
				}
			}

			CharaChangeLeaderSkillAPIRequest requestParam = new CharaChangeLeaderSkillAPIRequest();
			CharaChangeLeaderSkillAPI api = new CharaChangeLeaderSkillAPI();
			requestParam.charaId = _chara.CharaId;
			requestParam.fieldSkillId = _setFieldSkillId;
			requestParam.fieldSkillNum = _fieldSkillNum;
			requestParam.skillIds = changeSkillIds;
			bool isCompFlg = false;
			api.Request(
				requestParam,
				( CharaChangeLeaderSkillAPIResponse response ) => {
					// Reply entries 0 and 1 go to field slots 1 and 2; any later entry goes to the
					// bench skill.
					for( int i = 0; i < response.skillIds.Length; i++ )
					{
						if( i <= 1 )
						{
							_chara.SetFieldSkillId( response.skillIds[ i ], i + 1 );
						}
						else
						{
							_chara.SetBenchSkillId( response.skillIds[ i ] );
						}
					}
					isCompFlg = true;
				}
			);
			// isCompFlg is set only inside the reply callback, so _isLoadEnd stays false until a
			// reply has been applied.
			while( !isCompFlg ) { yield return 0; }
			_isLoadEnd = true;
		}

		/// <summary>
		/// すべてリフレッシュ
		/// </summary>
		/// <param name="selectIndex">セレクトインデックス</param>
		public void RefreshAll( int selectIndex )
		{
			// selectIndex must be 0 to 2. Example: 1 gives field type with _fieldSkillNum 2, and 2
			// gives the bench type.
			_selectMasterSkill = _masterData.MasterSkill.Find( _skillIds[ selectIndex ] );

			if( selectIndex <= 1 )
			{
				SkillType = 1;
				_changeSkillType = SkillTypeField;
				if( selectIndex == 0 )
				{
					_fieldSkillNum = 1;
				}
				else
				{
					_fieldSkillNum = 2;
				}
			}
			else
			{
				SkillType = 2;
				_changeSkillType = SkillTypeBench;
			}
			_skillIndex = selectIndex;
			_selectedIndex = selectIndex;

			_equipSkill[ 0 ].SetSkillData( this, 1, 1, _skillIds[ 0 ], _selectedIndex );
			_equipSkill[ 1 ].SetSkillData( this, 1, 2, _skillIds[ 1 ], _selectedIndex );
			_equipSkill[ 2 ].SetSkillData( this, 2, 0, _skillIds[ 2 ], _selectedIndex );

			if( SkillType == 1 )
			{
				_fieldSkillListView.gameObject.SetActive( true );
				_benchSkillListView.gameObject.SetActive( false );
				_fieldSkillListView.UpdateView( _skillIds[ _skillIndex ], 0 );
			}
			else
			{
				_fieldSkillListView.gameObject.SetActive( false );
				_benchSkillListView.gameObject.SetActive( true );
				_benchSkillListView.UpdateView( _skillIds[ _skillIndex ], 0 );
			}
		}

		/// <summary>
		/// Same mapping as Start and RefreshAll: field slot 1 gives 0, field slot 2 gives 1, and
		/// any other type gives 2.
		/// </summary>
		private void SetSelectedIndex( int skillType, int fieldSkillNum )
		{
			if( skillType == 1 )
			{
				if( fieldSkillNum == 1 )
				{
					_selectedIndex = 0;
				}
				else
				{
					_selectedIndex = 1;
				}
			}
			else
			{
				_selectedIndex = 2;
			}
		}

		/// <summary>
		/// フィールドスキルIDを取得
		/// </summary>
		/// <param name="skill_num">スキルナンバー 1 ～ 2 </param>
		/// <returns>フィールドスキル</returns>
		public int GetFieldSkillId( int skill_num )
		{
			// Slot numbers other than 1 or 2 return 0.
			int fieldSkill = 0;
			switch( skill_num )
			{
			case 1:
				fieldSkill = _skillIds[ 0 ];
				break;
			case 2:
				fieldSkill = _skillIds[ 1 ];
				break;
			default:
				break;
			}
			return fieldSkill;
		}

		/// <summary>
		/// The argument only selects which list to fill, but skipping a duplicate uses the
		/// _fieldSkillNum field. Example: with _fieldSkillNum 1 and _skillIds {5, 7, 9}, skill 7 is
		/// left out of the field list so the same skill cannot fill both field slots.
		/// </summary>
		private void CreateSkillList( int fieldSkillNum )
		{
			List<Skill> list = _grobalData.SkillList.GetSkills();
			int skillId = -1;

			int set_skill_num = -1;
			int skill_type = -1;
			switch( fieldSkillNum )
			{
			case 1:
				set_skill_num = 0;
				skill_type = SkillTypeField;
				break;
			case 2:
				set_skill_num = 1;
				skill_type = SkillTypeField;
				break;
			default:
				set_skill_num = 2;
				skill_type = SkillTypeBench;
				break;
			}

			for( int i = 0; i < list.Count; i++ )
			{
				if( skill_type == 1 )
				{
					if( _fieldSkillNum == 1 )
					{
						if( list[ i ].SkillId == _skillIds[ 1 ] )
						{
							continue;
						}
					}
					else
					{
						if( list[ i ].SkillId == _skillIds[ 0 ] )
						{
							continue;
						}
					}
				}

				skillId = list[ i ].SkillId;
				MasterSkillRecord mSkill = _masterData.MasterSkill.Find( skillId );
				// Keeps only skills whose master record belongs to this character and whose type
				// matches the list being filled.
				if( _chara.CharaId != mSkill.CharaId )
				{
					continue;
				}

				if( skill_type != mSkill.Type )
				{
					continue;
				}

				if( skill_type == 1 )
				{
					_fieldSkillListView.AddSkill( _skillIds[ set_skill_num ], mSkill, false );
				}
				else
				{
					_benchSkillListView.AddSkill( _skillIds[ set_skill_num ], mSkill, false );
				}
			}

			if( skill_type == 1 )
			{
				_fieldSkillListView.ContentsScrollManager.SetScrollPos( 0 );
				_fieldSkillListView.ContentsScrollManager.StartScroll();
			}
			else
			{
				_benchSkillListView.ContentsScrollManager.SetScrollPos( 0 );
				_benchSkillListView.ContentsScrollManager.StartScroll();
			}
		}

		/// <summary>
		/// Writes the chosen id into the slot given by SkillType and _fieldSkillNum and redraws the
		/// affected equip views. The list is then updated with both the new and the replaced id.
		/// Nothing is sent to the server here.
		/// </summary>
		public void SetSkillId( int id )
		{
			int beforeSkillId = -1;
			if( SkillType == 1 )
			{
				if( _fieldSkillNum == 1 )
				{
					beforeSkillId = _skillIds[ 0 ];
					_skillIds[ 0 ] = id;
					_equipSkill[ 0 ].SetSkillData( this, 1, 1, id, _selectedIndex );
					_equipSkill[ 1 ].SetSkillData( this, 1, 2, _skillIds[ 1 ], _selectedIndex );

					Button btn = _equipSkill[ 1 ].GetComponent<Button>();
					btn.enabled = true;
				}
				else
				{
					beforeSkillId = _skillIds[ 1 ];
					_skillIds[ 1 ] = id;
					_equipSkill[ 0 ].SetSkillData( this, 1, 1, _skillIds[ 0 ], _selectedIndex );
					_equipSkill[ 1 ].SetSkillData( this, 1, 2, id, _selectedIndex );
				}
			}
			else
			{
				beforeSkillId = _skillIds[ 2 ];
				_skillIds[ 2 ] = id;
				_equipSkill[ 2 ].SetSkillData( this, 2, 0, id, _selectedIndex );
			}

			_selectMasterSkill = _masterData.MasterSkill.Find( id );

			if( SkillType == 1 )
			{
				_fieldSkillListView.UpdateView( _selectMasterSkill.SkillId, beforeSkillId );
			}
			else
			{
				_benchSkillListView.UpdateView( _selectMasterSkill.SkillId, beforeSkillId );
			}
		}

		/// <summary>
		/// 本当にスキルを変更するかを表示する確認画面
		/// </summary>
		/// <param name="masterSkill">マスタースキル</param>
		public void ShowConfirmWindow( Data.Master.MasterSkillRecord masterSkill )
		{
			string message = string.Format( "[{0}]に変更します", masterSkill.Name );
			_popUpWindow.SetButtonOne( false );
			_popUpWindow.SetPopUpWindowActive( true );
			_popUpWindow.SetWindowText( message, 20 );
			_popUpWindow.SetTrueButtonText( "OK", 20 );
			_popUpWindow.SetTrueOnClickCallback(
				() => {
					SetSkillId( masterSkill.SkillId );
					_popUpWindow.UpdatePopUp( false );
				}
			);
			_popUpWindow.SetFalseButtonText( "キャンセル", 20 );
			_popUpWindow.SetFalseOnClickCallback(
				() => {
					_popUpWindow.UpdatePopUp( false );
				}
			);
			_popUpWindow.UpdatePopUp( true );

			// An empty current slot shows only the new skill's details. Otherwise the pop-up
			// compares _selectMasterSkill, the skill currently in that slot, with the new one.
			int skillId = -1;
			skillId = _skillIds[ _skillIndex ];

			if( skillId <= 0 )
			{
				_popUpWindow.SetSkillDetailOne( masterSkill );
			}
			else
			{
				_popUpWindow.SetBeforeSkillDetail( _selectMasterSkill );
				_popUpWindow.SetAfterSkillDetail( masterSkill );
			}
		}

		/// <summary>
		/// 戻るボタンをクリック
		/// </summary>
		public void OnClickBackButton()
		{
			Singleton<AudioManager>.Instance.PlaySE( 2 );
			AllavoSceneManager ksm = ( SingletonMonoBehaviour<AllavoSceneManager>.Instance );

			// The character id is passed on only when returning to the club member scene.
			if( _backScene == "Clubmember" )
			{
				ksm.AddSceneArg<int>( SceneArg.ClubMember_CharaId, _chara.CharaId );
			}

			ksm.LoadScene( _backScene );
		}

		public void OnCkickChangeSkill( int index )
		{
			// Tapping the slot that is already selected does nothing and plays no sound.
			if( _selectedIndex == index )
			{
				return;
			}
			Singleton<AudioManager>.Instance.PlaySE( 1 );

			RefreshAll( index );
		}
	}
}
