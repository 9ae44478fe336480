/*
 * Shows one parameter-gain effect: StartEffect writes the signed value, shows the object, and
 * enables and replays the animator; CancelEffect turns the animator off and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.SoccerLoad2
{
    /// <summary>
    /// パラメータアップ量の演出
    /// </summary>
    public class SoccerLoad2SkillEffectGroupController : MonoBehaviour
    {
        [SerializeField] private Text _paramValueText = null;
        [SerializeField] private Animator _effectAnimator = null;

        public void StartEffect( int paramValue )
        {
            // Non-negative values get a "+": 5 shows "+5" and 0 shows "+0", while -3 keeps its own
            // "-".
            _paramValueText.text = ( paramValue >= 0 ? "+" : string.Empty ) + paramValue;
            gameObject.SetActive( true );
            _effectAnimator.enabled = true;
            _effectAnimator.Play( 0 );
        }

        public void CancelEffect()
        {
            _effectAnimator.enabled = false;
            gameObject.SetActive( false );
        }
    }
}
