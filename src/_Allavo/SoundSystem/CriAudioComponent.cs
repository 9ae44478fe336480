/*
 * Plays sounds when a UI element is tapped. On pointer release, if no drag happened, the press and
 * release hit objects with the same name, and any Button on this object is interactable, it asks
 * CriAudioAssetManager to load and play each configured BGM, SE and VOICE id whose toggle is on.
 * Each request goes through LoadNonUseMonoBehaviour, so loading runs as a coroutine on the manager
 * and playback follows when it ends.
 */
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.EventSystems;

using Allavo.Core;
using Allavo.Domain.Core;

using Amazing;
using Amazing.Audio;
using Amazing.Unity;
using UnityEngine.UI;

[AddComponentMenu("Audio/CRIWARE Audio Component")]
public class CriAudioComponent : MonoBehaviour, IPointerUpHandler
{
  [SerializeField]
  private bool _bgmToggle;
  [SerializeField]
  private bool _seToggle;
  [SerializeField]
  private bool _voiceToggle;

  [SerializeField]
  private int _bgmId;
  [SerializeField]
  private int _seId;
  [SerializeField]
  private int _voiceId;

  public int seIndex;

  private Button _thisButton;

  public int VoiceCharaId { get; set; }

  public bool ToggleBGM { get { return _bgmToggle; } set { _bgmToggle = value; } }
  public bool ToggleSE { get { return _seToggle; } set { _seToggle = value; } }
  public bool ToggleVOICE { get { return _voiceToggle; } set { _voiceToggle = value; } }

  public int BGMID { get { return _bgmId; } set { _bgmId = value; } }
  public int SEID { get { return _seId; } set { _seId = value; } }
  public int VOICEID { get { return _voiceId; } set { _voiceId = value; } }

  void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
  {
    // Without the manager nothing can load, so the tap is ignored silently.
    if (SingletonMonoBehaviour<CriAudioAssetManager>.Instance == null) return;

    if (eventData.dragging) return;
    if (eventData.pointerEnter == null || eventData.pointerPressRaycast.gameObject == null) return;
    // Objects are compared by name, not by reference, so two different objects that share a name
    // also pass this check.
    if (eventData.pointerEnter.name != eventData.pointerPressRaycast.gameObject.name) return;

    // The Button is looked up lazily and cached; with no Button on this object, the lookup repeats
    // on every tap and the interactable check is skipped.
    if (_thisButton == null) _thisButton = GetComponent<Button>();
    if (_thisButton != null && !_thisButton.interactable) return;

    // Id 0 or below means no sound of that type. A BGM already playing with the same id is left as
    // is; otherwise any other playing BGM is stopped before the new one loads.
    if (_bgmToggle && _bgmId > 0)
    {
      if (!Singleton<AudioManager>.Instance.IsPlayingBGM(_bgmId))
      {
        if (Singleton<AudioManager>.Instance.IsPlayingAllBGM())
        {
          Singleton<AudioManager>.Instance.StopAllBGM();
        }
        SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadNonUseMonoBehaviour(AudioTypeEnum.BGM, _bgmId, true);
      }
    }

    // SE and VOICE are not checked for current playback, so repeated taps can overlap the same
    // sound.
    if (_seToggle && _seId > 0)
    {
      SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadNonUseMonoBehaviour(AudioTypeEnum.SE, _seId, true);
    }

    if (_voiceToggle && _voiceId > 0)
    {
      SingletonMonoBehaviour<CriAudioAssetManager>.Instance.LoadNonUseMonoBehaviour(AudioTypeEnum.VOICE, _voiceId, true);
    }
  }

  /// <summary>
  /// SE設定
  /// </summary>
  public void SetSE(int seId, bool seToggle = true)
  {
    SEID = seId;
    _seToggle = seToggle;
  }
}
