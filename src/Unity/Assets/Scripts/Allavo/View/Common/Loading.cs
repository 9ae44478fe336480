/*
 * Shows a full-screen loading view made from a prefab, fades its mask in Update, and drives its
 * progress bar from load counters summed over eight asset bundle managers. Startup must run before
 * Show or ShowLight, because both instantiate the prefab it loads. Show creates the view and
 * starts a fade from clear to FadeOutColor. Hide starts the reverse fade, and Update destroys the
 * view when that fade ends. A _startTime of -1 means no fade is running. ShowLight and HideLight
 * manage a second copy that keeps a fixed mask color and is never animated.
 */
using UnityEngine;

namespace Allavo.View.Common
{
    /// <summary>
    /// ローディングビューの初期化から表示制御、消去まで行うシングルトンのクラス
    /// </summary>
    public class Loading : Amazing.Unity.SingletonMonoBehaviour<Loading>
    {
        // ローディングの進捗表示システムの一単位の最大値のマジックナンバー
        private const int LOADING_MAX_INTERVAL = 10;

        // 参照
        private GameObject _originalLoadingObject;

        // 生成物
        private LoadingViewCamera _loadingView;
        /// <summary>
        /// A second instance with its loading objects hidden; Update never touches it, so it lives
        /// until HideLight.
        /// </summary>
        private LoadingViewCamera _loadingLightView;

        // 状態
        public bool IsLoading { get; private set; }

        /// <summary>
        /// -1 is the "not running" sentinel for all three times; Update compares against it
        /// directly, so these must be reset to exactly -1.
        /// </summary>
        private float _fadeOutTime = -1;
        private float _fadeInTime = -1;
        private float _startTime = -1;
        /// <summary>
        /// Show resets IsFadeOutEnd and Update sets it once the mask reaches FadeOutColor; Hide
        /// resets IsFadeInEnd and Update sets it when the view is destroyed.
        /// </summary>
        public bool IsFadeOutEnd { get { return _isFadeOutEnd; } }
        public bool IsFadeInEnd { get { return _isFadeInEnd; } }
        private bool _isFadeOutEnd = false;
        private bool _isFadeInEnd = false;

        /// <summary>
        /// Request count at the moment Show ran, so the bar only counts loads requested after the
        /// view appeared.
        /// </summary>
        private int _loadRequestInit = 0;

        /// <summary>
        /// スタートアップ
        /// </summary>
        public void Startup()
        {
            // Show and ShowLight instantiate this reference, so they have nothing to instantiate
            // until this has run.
            _originalLoadingObject = Resources.Load<GameObject>("Prefabs/Common/LoadingViewCamera");
        }

        /// <summary>
        /// ローディングを表示。フェードアウトの長さを時間で指定できる
        /// </summary>
        public void Show(float fadeOutTime = 0)
        {
            // A second Show while a view exists does nothing, so its fadeOutTime is ignored and
            // the running fade is not restarted.
            if (_loadingView != null)
            {
                return;
            }
            _loadingView = Instantiate(_originalLoadingObject).GetComponent<LoadingViewCamera>();
            DontDestroyOnLoad(_loadingView);
            // Starting fully transparent matches the Color.clear start point of the fade-out lerp
            // in Update.
            _loadingView.SetMaskImageColor(Color.clear);
            _loadingView.SetTipsRandom();
            _loadingView.Initialize();
            _isFadeOutEnd = false;
            // With the default 0, the first Update finds elapsed >= 0, snaps straight to
            // FadeOutColor and sets IsFadeOutEnd.
            _fadeOutTime = fadeOutTime;
            _startTime = Time.time;
            IsLoading = true;
            _loadRequestInit = this.GetLoadRequestCount();
        }

        /// <summary>
        /// ローディングを非表示。フェードインの長さを時間で指定できる
        /// </summary>
        public void Hide(float fadeInTime = 0.5f)
        {
            // Hide without a visible view is a no-op, and IsLoading keeps its value.
            if (_loadingView == null)
            {
                return;
            }
            _isFadeInEnd = false;
            // Clearing the fade-out time makes Update take the fade-in branch even if the fade-out
            // had not finished. The fade-in lerp starts from the full FadeOutColor, so the mask
            // can jump.
            _fadeOutTime = -1;
            _fadeInTime = fadeInTime;
            _startTime = Time.time;
        }

        /// <summary>
        /// ライティングの内容を表示する
        /// </summary>
        public void ShowLight(Color maskColor)
        {
            if (_loadingLightView != null)
            {
                return;
            }
            // Uses the same prefab as Show but sets the mask color once and hides the loading
            // objects, giving a plain colored overlay.
            _loadingLightView = Instantiate(_originalLoadingObject).GetComponent<LoadingViewCamera>();
            _loadingLightView.name = "LoadingLight";
            DontDestroyOnLoad(_loadingLightView);
            _loadingLightView.SetMaskImageColor(maskColor);
            _loadingLightView.SetLoadingObjectActive(false);
        }

        /// <summary>
        /// ライティングの内容を破棄する
        /// </summary>
        public void HideLight()
        {
            if (_loadingLightView == null)
            {
                return;
            }
            // Destroys the whole prefab instance, not just the component, and clears the field so
            // ShowLight can create it again.
            Destroy(_loadingLightView.gameObject);
            _loadingLightView = null;
        }

        private void Update()
        {
            // The fade-out branch is checked first; Hide sets _fadeOutTime to -1 so that control
            // falls through to the fade-in branch.
            if (_startTime != -1)
            {
                if (_fadeOutTime != -1)
                {
                    if (Time.time - _startTime >= _fadeOutTime)
                    {
                        _loadingView.SetMaskImageColor(_loadingView.FadeOutColor);
                        _startTime = -1;
                        _fadeOutTime = -1;
                        _isFadeOutEnd = true;
                    }
                    else
                    {
                        // Example: _fadeOutTime 0.5 and 0.25 s elapsed give a rate of 0.5, so the
                        // mask is halfway between clear and FadeOutColor.
                        float rate = Mathf.InverseLerp(0, _fadeOutTime, Time.time - _startTime);
                        Color fadeOutColor = Color.Lerp(Color.clear, _loadingView.FadeOutColor, rate);
                        _loadingView.SetMaskImageColor(fadeOutColor);
                    }
                }
                else if (_fadeInTime != -1)
                {
                    if (Time.time - _startTime >= _fadeInTime)
                    {
                        // After this the view field is null, so the progress block below is
                        // skipped from this frame on.
                        Destroy(_loadingView.gameObject);
                        _loadingView = null;
                        _startTime = -1;
                        _fadeInTime = -1;
                        _isFadeInEnd = true;
                        IsLoading = false;
                    }
                    else
                    {
                        float rate = Mathf.InverseLerp(0, _fadeInTime, Time.time - _startTime);
                        Color fadeInColor = Color.Lerp(_loadingView.FadeOutColor, Color.clear, rate);
                        _loadingView.SetMaskImageColor(fadeInColor);
                        // Hides the character, window and progress objects on every fade-in frame;
                        // SetLoadingBar below reacts to the hidden window.
                        _loadingView.SetLoadingObjectActive(false);
                    }
                }
            }

            // ローディングビューのプログレスバーを更新する
            if (_loadingView != null)
            {
                // Both operands are ints, so the division truncates and intervalCount is the
                // floor. Example: 25 new requests give Max(1, 24) / 10 = 2. If 23 loads are
                // complete past the baseline, intervalValue is 23 - 20 = 3, and the bar shows 3 of
                // 10.
                int progress = GetLoadRequestCount() - _loadRequestInit;
                int intervalCount = Mathf.CeilToInt(Mathf.Max(1, progress - 1) / LOADING_MAX_INTERVAL);
                // Complete counts are measured against the request-count baseline, and the result
                // is passed on without clamping.
                int intervalValue = GetLoadCompleteCount() - _loadRequestInit - intervalCount * LOADING_MAX_INTERVAL;
                _loadingView.SetLoadingBar(0, LOADING_MAX_INTERVAL, intervalValue);
            }
        }

        /// <summary>
        /// ローディングがフェード中かどうか
        /// </summary>
        public bool IsFade()
        {
            // True during either the fade-out or the fade-in.
            return _startTime != -1;
        }

        /// <summary>
        /// Sums pending request counters over eight managers; this is compared against the
        /// _loadRequestInit snapshot.
        /// </summary>
        private int GetLoadRequestCount()
        {
            int total = 0;
            total += AssetBundles.AdvAssetBundleManager.LoadRequestCount;
            total += AssetBundles.BannerAssetBundleManager.LoadRequestCount;
            total += AssetBundles.BgAssetBundleManager.LoadRequestCount;
            total += AssetBundles.CgAssetBundleManager.LoadRequestCount;
            total += AssetBundles.CharaAssetBundleManager.LoadRequestCount;
            total += AssetBundles.ItemAssetBundleManager.LoadRequestCount;
            total += AssetBundles.MangaAssetBundleManager.LoadRequestCount;
            total += AssetBundles.SdAssetBundleManager.LoadRequestCount;
            return total;
        }

        /// <summary>
        /// Sums the matching completion counters over the same eight managers used for requests.
        /// </summary>
        private int GetLoadCompleteCount()
        {
            int total = 0;
            total += AssetBundles.AdvAssetBundleManager.LoadCompleteCount;
            total += AssetBundles.BannerAssetBundleManager.LoadCompleteCount;
            total += AssetBundles.BgAssetBundleManager.LoadCompleteCount;
            total += AssetBundles.CgAssetBundleManager.LoadCompleteCount;
            total += AssetBundles.CharaAssetBundleManager.LoadCompleteCount;
            total += AssetBundles.ItemAssetBundleManager.LoadCompleteCount;
            total += AssetBundles.MangaAssetBundleManager.LoadCompleteCount;
            total += AssetBundles.SdAssetBundleManager.LoadCompleteCount;
            return total;
        }
    }
}
