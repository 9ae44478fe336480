/*
 * Renders one formation: its name, its description, and a signed percentage modifier for shoot,
 * dribble, pass and defense taken from master data. It can also show team totals and lays out one
 * icon per position. Each icon is placed at the formation's coordinates and gets a sprite for its
 * position type, and up to three skill-point markers are moved onto the icons whose 1-based index
 * matches the master record. Sprites are loaded once in LoadAsset, which sets IsReady; the first
 * Initialize starts that load, and later calls lay out the icons directly. When _allStatusText is
 * assigned, SetTeam must come before Initialize, because totals are read from that team.
 */
using Amazing.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.TeamEdit
{
	using Amazing.Audio;
	using Data.Master;
	using Domain.Core;
	using Domain.Team;

	public class FormationView : ViewMonoBehaviour 
	{
		[SerializeField] private Text _formationNameText;
		[SerializeField] private Text _formationDescriptionText;
		[SerializeField] private Button _myButton;
		/// <summary>
		/// One icon per slot; InitializeIcon reads FormationPositionList and PositionTypeList at
		/// the same indices, so those lists need at least as many entries as these arrays.
		/// </summary>
		[SerializeField] private Image[] _iconImages = new Image[11];
		[SerializeField] private RectTransform[] _iconRects = new RectTransform[11];
		[SerializeField] private GameObject _skillPointImage1;
		[SerializeField] private GameObject _skillPointImage2;
		[SerializeField] private GameObject _skillPointImage3;

		[SerializeField] private Text _shootRateText;
		[SerializeField] private Text _dribbleRateText;
		[SerializeField] private Text _passRateText;
		[SerializeField] private Text _defenseRateText;

		[SerializeField] private Text _allStatusText;
		[SerializeField] private Text _shootStatusText;
		[SerializeField] private Text _dribbleStatusText;
		[SerializeField] private Text _passStatusText;
		[SerializeField] private Text _defenseStatusText;

        [SerializeField] private Color _plusParcentColor = Color.blue;
        [SerializeField] private Color _minusParcentColor = Color.red;
        [SerializeField] private Color _zeroParcentColor = Color.black;

		private Sprite _spriteForward;
		private Sprite _spriteMidfielder;
		private Sprite _spriteDefense;
		private Sprite _spriteGoalkeeper;
		private Formation _formation;
		private Team _nowTeam;
		private MasterFormationParamRecord _formationParam;
		private bool _isReady;

		public bool IsReady { get { return _isReady; } }


		public void Initialize(int formationId)
		{
			_formation = new Formation(formationId);

			_formationNameText.SetText("{0}", _formation.FormationName);
			_formationDescriptionText.SetText("{0}", _formation.FormationDescription);

			// All markers are hidden first; only those matched in InitializeIcon are shown again.
			_skillPointImage1.SetActive(false);
			_skillPointImage2.SetActive(false);
			_skillPointImage3.SetActive(false);

			// Totals are computed only when that text is assigned, and this calls SetFormation on
			// the Team passed to SetTeam.
			if(_allStatusText != null)
			{
				SetTotalStatusText();
			}

			_formationParam = MasterDataManager.Instance.MasterFormationParam.Find( formationId );

			SetStatusText();

			// The first call lays out the icons inside LoadAsset once the sprites are set; later
			// calls reuse the sprites already loaded.
			if(_isReady == false)
			{
				StartCoroutine(LoadAsset());
			}
			else
			{
				InitializeIcon();
			}
		}

		public void SetTeam(Team team)
		{
			_nowTeam = team;
		}

		/// <summary>
		/// The select sound is added after the caller's action, so it plays on every click.
		/// </summary>
		public void SetButtonAddListener(UnityEngine.Events.UnityAction action)
		{
			_myButton.onClick.RemoveAllListeners();
			_myButton.onClick.AddListener(action);
			_myButton.onClick.AddListener(()=>AudioManager.Instance.PlaySE(CommonSEType.Select));
		}

		public void SetButtonActive(bool isActive)
		{
			// Disables only the Button component, so the entry stays visible but ignores clicks.
			_myButton.enabled = isActive;
		}

		private void InitializeIcon()
		{
			for(int i = 0; i < _iconRects.Length; i++)
			{
				RectTransform iconRect = _iconRects[i];
				iconRect.localPosition = _formation.FormationPositionList[i];
			}

			for(int i = 0; i < _iconImages.Length; i++)
			{
				Sprite sprite = GetIconSprite(_formation.PositionTypeList[i]);
				_iconImages[i].sprite = sprite;

				// Skill positions are 1-based. Example: SkillPosition2 = 7 puts marker 2 on
				// _iconImages[6]; passing false to SetParent keeps the marker's local offset under
				// its new icon.
				int layerNumber = i + 1;
				if(_formation.MasterRecord.SkillPosition1 == layerNumber)
				{				
					_skillPointImage1.SetActive(true);
					_skillPointImage1.transform.SetParent(_iconImages[i].transform, false);
				}
				if(_formation.MasterRecord.SkillPosition2 == layerNumber)
				{					
					_skillPointImage2.SetActive(true);
					_skillPointImage2.transform.SetParent(_iconImages[i].transform, false);
				}
				if(_formation.MasterRecord.SkillPosition3 == layerNumber)
				{					
					_skillPointImage3.SetActive(true);
					_skillPointImage3.transform.SetParent(_iconImages[i].transform, false);
				}
			}
		}

		/// <summary>
		/// A position type that none of the cases cover returns a null sprite.
		/// </summary>
		private Sprite GetIconSprite(int positionType)
		{
			Sprite sprite = null;
			switch(positionType)
			{
			case (int)Domain.Team.PositionType.GK:
					sprite = _spriteGoalkeeper;
				break;
			case (int)Domain.Team.PositionType.DF:
					sprite = _spriteDefense;
				break;
			case (int)Domain.Team.PositionType.MF:
					sprite = _spriteMidfielder;
				break;
			case (int)Domain.Team.PositionType.FW:
					sprite = _spriteForward;
				break;
			default:
				break;
			}
			return sprite;
		}
			
		/// <summary>
		/// Resources.Load is synchronous, so this finishes in the frame it starts. noInitIcon lets
		/// callers load sprites before any formation exists.
		/// </summary>
		public IEnumerator LoadAsset(bool noInitIcon = false)
		{
			_spriteForward = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_fw");
			_spriteDefense = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_df");
			_spriteMidfielder = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_mf");
			_spriteGoalkeeper = Resources.Load<Sprite>("Textures/UI/Common/ui_common_position_gk");

			_isReady = true;

			if(noInitIcon == false)
				InitializeIcon();
			
			yield break;
		}

		private void SetStatusText()
		{
			SetRateText(ref _shootRateText, _formationParam.Shoot);
			SetRateText(ref _dribbleRateText, _formationParam.Dribble);
			SetRateText(ref _passRateText, _formationParam.Pass);
			SetRateText(ref _defenseRateText, _formationParam.Defense);
		}

		/// <summary>
		/// A missing text is skipped. Example: 15 gives "+15％" in the plus color, -10 gives "-10％"
		/// in the minus color, and 0 gives "+0％" in the zero color.
		/// </summary>
		private void SetRateText(ref Text text, int param)
		{
			if(text == null)
			{
				return;
			}

			if(param > 0)
			{
				text.SetText("+{0}％", param);
				text.color = _plusParcentColor;
			}
			else if(param < 0)
			{
				text.SetText("{0}％", param);
				text.color = _minusParcentColor;
			}
			else
			{
				text.SetText("+{0}％", param);
				text.color = _zeroParcentColor;
			}
		}

		private void SetTotalStatusText()
		{
			_nowTeam.SetFormation(_formation);
			var totalData = _nowTeam.GetTeamTotalStatusData();
			if(_shootStatusText != null)
			{
				_shootStatusText.SetText("{0}", totalData.TotalShoot);
			}
			if(_dribbleStatusText != null)
			{
				_dribbleStatusText.SetText("{0}", totalData.TotalDribble);
			}
			if(_passStatusText != null)
			{
				_passStatusText.SetText("{0}", totalData.TotalPass);
			}
			if(_defenseStatusText != null)
			{
				_defenseStatusText.SetText("{0}", totalData.TotalDefense);
			}
			if(_allStatusText != null)
			{
				_allStatusText.SetText("{0}", totalData.TotalStatus);
			}
		}

	}
}
