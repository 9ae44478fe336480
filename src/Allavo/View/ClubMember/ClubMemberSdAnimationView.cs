/*
 * Plays an SD sprite animation picked from a fixed list of animation numbers, and moves one step
 * along that list each time an animation starts. Initialize stores the root and the character id,
 * resets the cursor and starts the first entry. Each later ChangeSdCharaAnimation plays the
 * current entry and then advances the cursor, wrapping after the last entry. A zero entry stands
 * for a number derived from the character id. UpdateSdCharaAnimation forwards to the root's late
 * update whenever it is called.
 */
using UnityEngine;
using Allavo.Domain.Core;

namespace Allavo.View.ClubMember
{
    public class ClubMemberSdAnimationView
    {
		int _sdCharaAnimationNum = 0;

		private int[] _sdCharaAnimations = new int[]
		{
			83,
			35,
			79,
			84,
			77,
			38,
			0
		};

		int _charaId;

		/// <summary>
		/// SD用SpriteStudioRootオブジェクト
		/// </summary>
		/// <value>The sprite studio root.</value>
		public Script_SpriteStudio_Root SpriteStudioRoot { get; private set; }

		public void Initialize( Script_SpriteStudio_Root script, int charaId )
		{
			SpriteStudioRoot = script;
			_charaId = charaId;
			_sdCharaAnimationNum = 0;
			ChangeSdCharaAnimation();
		}

		/// <summary>
		/// SDの更新
		/// </summary>
		public void UpdateSdCharaAnimation()
		{
			SpriteStudioRoot.animationLateUpdate();
		}

		public void ChangeSdCharaAnimation()
		{
			int num = _sdCharaAnimations [ _sdCharaAnimationNum ];
			if ( num == 0 )
			{
				// A zero entry becomes a per-character number; for example, charaId 3 gives (3 -
				// 1) * 2 = 4.
				num = (_charaId - 1) * 2;
			}

			SetSdCharaAnimation( num );
		}

		private void SetSdCharaAnimation( int animationNum )
		{
			// The animation number doubles as the index into PlayTimes, so it has to fall inside
			// that table.
			int PLAYTIMES = SdCharaAnimationInfo.PlayTimes[animationNum];

			SpriteStudioRoot.AnimationPlay(
				animationNum,
				PLAYTIMES,
				-1,
				0.0f,
				Script_SpriteStudio_Root.PlayStyle.NO_CHANGE,
				string.Empty, int.MinValue, string.Empty, int.MaxValue
			);
			
			_sdCharaAnimationNum++;
			// After index 6, the last of the seven entries, the cursor goes back to 0.
			if ( _sdCharaAnimationNum > _sdCharaAnimations.Length - 1 )
			{
				_sdCharaAnimationNum = 0;
			}
		}
	}
}
