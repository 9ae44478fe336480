/*
 * Sets a named Animator bool to true once the shared Loading instance exists and is no longer
 * loading, checking once per frame in a coroutine. Start and OnEnable both call init, and a flag
 * lets only the first of them start the wait.
 */
using UnityEngine;
using System.Collections;
using Allavo.View.Common;
using Amazing.Unity;

[RequireComponent(typeof(Animator))]
public class AnimatorTrigger : MonoBehaviour
{
    Animator _animator;

    [SerializeField]
    string _animatinStartTriggerName = string.Empty;
    bool _isInit = false;

    void Start()
    {
        init();
    }
    void OnEnable()
    {
        init();
    }
    void OnDisable()
    {
        // Clearing the flag lets the next OnEnable start a new wait.
        _isInit = false;
    }

    void init()
    {
        if(_isInit)
        {
            return;
        }
        _isInit = true;

        if(_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
        StartCoroutine(WaitAnimationStart());
    }

    IEnumerator WaitAnimationStart()
    {
        while(true)
        {
            // A null Loading.Instance also keeps the loop waiting.
            if (Loading.Instance != null && !Loading.Instance.IsLoading)
            {
                _animator.SetBool(_animatinStartTriggerName, true);
                break;
            }
            yield return null;
        }

        yield return null;
    }
}
