/*
 * Shows one category entry in the album list. A non-null category fills the album panel with its
 * name and an unlocked-count line: the scenario count in scenario mode, the CG count otherwise. A
 * null category switches to the movie panel and shows only the name. Initialize must run before
 * UpdateData, because UpdateData reads the scene's mode.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Allavo.View.Album
{
    public class AlbumCategoryDetail : ViewMonoBehaviour
    {
        [SerializeField]
        GameObject _albumObject;
        [SerializeField]
        Text _albumNameText;
        [SerializeField]
        Text _albumNumText;
        [SerializeField]
        Button _albumButton;

        [SerializeField]
        GameObject _movieObject;
        [SerializeField]
        Text _movieNameText;

        Scene.AlbumScene _scene;

        public Domain.Album.AlbumCategory Category { get; private set; }

        public void Initialize( Scene.AlbumScene scene )
        {
            _scene = scene;
        }

        public void UpdateData( Domain.Album.AlbumCategory category, string name )
        {
            Category = category;

            // A null category is the movie entry, so exactly one of the two panels is active after
            // each call.
            _albumObject.SetActive(Category != null);
            _movieObject.SetActive(Category == null);
            if( Category != null )
            {
                _albumNameText.text = name;
                if( _scene.IsScenarioMode )
                {
                    // The format "#,0" groups thousands, so a count of 1234 shows as 1,234 and a
                    // count of zero shows as 0.
                    _albumNumText.text = string.Format( "開放シナリオ {0:#,0}", category.ScenarioNum );
                }
                else
                {
                    _albumNumText.text = string.Format( "開放CG {0:#,0}", category.CGNum );
                }
            }
            else
            {
                _movieNameText.text = name;
            }
        }

        public void SetListenerButton(Action<AlbumCategoryDetail> callback)
        {
            _albumButton.enabled = true;
            // Clearing first keeps repeated calls from stacking handlers, so one click runs the
            // callback once.
            _albumButton.onClick.RemoveAllListeners();
            _albumButton.onClick.AddListener(() =>
            {
                Amazing.Singleton<Amazing.Audio.AudioManager>.Instance.PlaySE((int)Amazing.Audio.SoundEffectStorage.SoundEffect.Menu_Decide);
                // The entry passes itself so the receiver can read Category; the sound plays
                // before the callback runs.
                callback(this);
            });
        }

        public void InitListenerButton()
        {
            // Disabling the component blocks clicks, and removing the listeners drops the old
            // callback.
            _albumButton.enabled = false;
            _albumButton.onClick.RemoveAllListeners();
        }
    }
}
