/*
 * Plays a particle burst at each new touch and draws it through a dedicated effect camera. Startup
 * must run before the first touch, because the pool is built from the prefab and the camera it
 * loads. Every frame Update checks for a touch that has just begun and reuses the first finished
 * effect, or grows the pool up to MAX_EFFECT. It then advances each effect's timer, which stops
 * the effect after its particle duration.
 */
namespace Allavo.Core
{
    using System.Collections.Generic;

    using UnityEngine;

    using Amazing.Unity;

    public class TouchEffectManager : SingletonMonoBehaviour<TouchEffectManager>
    {
        private GameObject _touchEffectCameraPrefab;
        private GameObject _touchEffectPrefab;

        /// <summary>
        /// Caps the pool: a touch that arrives while all ten effects are still alive shows no
        /// effect.
        /// </summary>
        private const int MAX_EFFECT = 10;
        private Camera _effectCamera;
        private List<TouchEffectOne> _touchEffects = new List<TouchEffectOne>();

        public TouchEffectManager()
        {

        }

        public void Startup()
        {
            _touchEffectCameraPrefab = Resources.Load<GameObject>("Prefabs/Common/TouchEffectCamera");

            // The camera is parented under this object, so destroying the manager destroys the
            // camera too.
            var camera = Object.Instantiate(_touchEffectCameraPrefab);
            camera.transform.SetParent(gameObject.transform);
            _effectCamera = camera.GetComponent<Camera>();

            _touchEffectPrefab = Resources.Load<GameObject>("Prefabs/Common/TouchEffect");
        }

        private void Update()
        {
            CheckAndPlayEffect();
            for (int i = 0; i < _touchEffects.Count; i++)
            {
                // Runs after the touch check, so a just-reused effect's timer starts counting in
                // this same frame.
                _touchEffects[i].Update();
            }
        }

        private void CheckAndPlayEffect()
        {
            bool isPlayEffect = false;

            if (TouchManager.Instance.GetTouchInfo() == TouchInfo.Began)
            {
                isPlayEffect = true;
            }

            if (isPlayEffect)
            {
                bool isPlay = false;
                for (int i = 0; i < _touchEffects.Count; i++)
                {
                    if (!_touchEffects[i].IsAlive())
                    {
                        _touchEffects[i].Play();
                        isPlay = true;
                        break;
                    }
                }
                // A new instance is only added to the pool here; Play is not called on it for this
                // touch.
                if (!isPlay)
                {
                    if (_touchEffects.Count >= MAX_EFFECT)
                    {
                        return;
                    }
                    var t = new TouchEffectOne(_touchEffectPrefab, this.gameObject, _effectCamera);
                    _touchEffects.Add(t);
                }
            }
        }

        private class TouchEffectOne
        {
            private ParticleSystem _touchEffect;
            private float _touchEffectFrame;

            private ParticleSystem _blue;
            private ParticleSystem _white;

            Camera _effectCamera;

            public TouchEffectOne(GameObject touchEffectPrefab, GameObject parentGameObject, Camera effectCamera)
            {
                var effect = GameObject.Instantiate(touchEffectPrefab);
                _touchEffect = effect.GetComponent<ParticleSystem>();
                _touchEffect.transform.SetParent(parentGameObject.transform);

                // The prefab must contain children with these exact names; otherwise FindChild
                // returns null and the GetComponent call throws.
                _blue = effect.transform.FindChild("Particle_star_blue").GetComponent<ParticleSystem>();
                _white = effect.transform.FindChild("Particle_star_white").GetComponent<ParticleSystem>();

                _effectCamera = effectCamera;
            }

            public void Play()
            {
                _touchEffectFrame = 0;

                var point = TouchManager.Instance.GetTouchPosition();
                // The screen position is mapped through the effect camera and z is forced to 0, so
                // every burst sits on the same plane.
                var worldPoint = _effectCamera.ScreenToWorldPoint(point);
                worldPoint.z = 0;
                _touchEffect.transform.position = worldPoint;

                // Fresh seeds on each play keep repeated bursts from looking identical. The int
                // overload of Random.Range excludes int.MaxValue and never returns a negative, so
                // the uint cast keeps the value.
                _blue.randomSeed = (uint)Random.Range(0, int.MaxValue);
                _white.randomSeed = (uint)Random.Range(0, int.MaxValue);
                _touchEffect.Play();
            }

            public void Update()
            {
                _touchEffectFrame += Time.deltaTime;
                // Once elapsed time reaches the duration, Stop is called every frame until Play
                // resets the timer. IsAlive stays true until the emitted particles die, so the
                // slot becomes reusable only after that.
                if (_touchEffectFrame >= _touchEffect.main.duration)
                {
                    _touchEffect.Stop();
                }
            }

            public bool IsAlive()
            {
                return _touchEffect.IsAlive();
            }
        }
    }
}
