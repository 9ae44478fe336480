using System;
using System.Collections;
using Amazing;
using Amazing.Unity;
using Allavo.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Allavo.View.Title
{
    /// <summary>
    /// オープニングムービーを再生するクラス
    /// </summary>
    public class OpeningView : ViewMonoBehaviour
    {
        private const int _initTimer = 0;
        private const string _movieFolderName = "movie\\";
        private const string _openingFileName = "allavo_opening.usm";
        [SerializeField]
        private GameObject _manaControllerObject;   
        [SerializeField]
        private Image _targetGraphic;

        private int _timer;

        private CriManaMovieControllerForUI _manaController;
        private System.Action _endAction;

        private bool _isPlaying; 

        private string _devicePath = "\\";

        public string MovieFolderName
        {
            get
            {
                return _movieFolderName + "" + _devicePath;
            }
        }

        public string MovieFileName
        {
            get
            {
                return _openingFileName;
            }
        }
        
        public Action EndAction
        {
            set
            {
                _endAction = value;
            }
        }

        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
        }

        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        public void Initialize()
        {
            gameObject.SetActive(true);
            _manaControllerObject.gameObject.SetActive(true);
            _timer = _initTimer;
            _isPlaying = false;

            // フォルダ構成が変わったので、修正。
            _devicePath = "Android\\";

            gameObject.SetActive(false);
        }

        public void PlayOpeningMovie(string path = "")
        {
            gameObject.SetActive(true);
            _targetGraphic.gameObject.SetActive(true);

            if (_manaController != null)
            {
                UnityEngine.Object.Destroy(_manaController);
            }
            _manaController = _manaControllerObject.AddComponent<CriManaMovieControllerForUI>();

            // フォルダ構成がかわったので、変更
          var moviePath = LocalFileManager.Instance.Path + "\\" +  ApplicationConfig.DownloadFilePath + MovieFolderName + _openingFileName;
            _manaController.player.SetFile(null, moviePath);
            _manaController.moviePath = moviePath;
            _manaController.target = _targetGraphic;
            var size = _targetGraphic.rectTransform.sizeDelta;
            _manaController.player.CreateRendererResource((int)size.x, (int)size.y, false);
            _manaController.player.SetBufferingTime(1.0f);

            _manaController.player.Prepare();

            StartCoroutine(PlayMovie());
        }
        IEnumerator PlayMovie()
        {
            while (_manaController.player.status != CriMana.Player.Status.Ready)
            {
                yield return null;
            }

            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            _manaController.Play();
            _isPlaying = true;
        }

        /// <summary>
        /// 毎フレームごとの動画状態チェック
        /// </summary>
        void Update()
        {
            if (!_isPlaying)
            {
                return;
            }

            _timer--;

            if (_timer > _initTimer)
            {
                return;
            }

            _timer = _initTimer;

            UpdateOpening();
        }

        public void OnSkip()
        {
            if (AllavoSceneManager.Instance.GetSceneName() == "Album")
            {
                _manaController.Stop();
                UpdateOpening();
            }
        }

        private void UpdateOpening()
        {
            switch (_manaController.player.status)
            {
                case CriMana.Player.Status.Playing:
                    _manaController.player.Update();
                    break;
                case CriMana.Player.Status.PlayEnd:
                    _manaController.Stop();
                    break;
                case CriMana.Player.Status.Stop:
                    EndOpening();
                    break;
                default:
                    break;
            }
        }

        private void EndOpening()
        {
            _isPlaying = false;
            _manaController.player.DisposeRendererResource();
            _manaController.player.Dispose();

            Screen.sleepTimeout = SleepTimeout.SystemSetting;

            if (_endAction != null)
            {
                _endAction();
            }
        }
    }
}
