/*
 * Registers a counting loop with ThreadManager and yields each frame in Start until OnEndThread
 * sets _isEnd. OnEndThread also reports a pass, so one successful run passes twice: once from the
 * callback and once from the coroutine.
 */
using UnityEngine;
using System.Collections;
using Amazing;

public class ThreadIntegrationTest : MonoBehaviour {

    private ThreadTask _threadTask;
    private int ThreadTestValue = 0;
    private bool _isEnd = false;

	// Use this for initialization
    IEnumerator Start()
    {
        _threadTask = ThreadManager.EntryThread(this,LoopThread,OnEndThread);

        while (!_isEnd)
        {
            yield return null;
        }

        IntegrationTest.Pass(this.gameObject);
    }
	

	private void LoopThread( ThreadTask task )
    {
        while (ThreadTestValue < 99)
        {
            ThreadTestValue++;
        }
	}

    private void OnEndThread( ThreadTask task )
    {
        //変数の初期化は必須
        _threadTask = null;

        //終了を通知
        _isEnd = true;

        IntegrationTest.Pass();
    }

}
