/*
 * Registers a counting loop with ThreadManager as a dynamic integration test. The Start coroutine
 * yields once per frame until the end callback sets _isEnd, then reports a pass with this object.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using Amazing;


[IntegrationTest.Timeout(5.0F)]  //5秒後に強制終了
[IntegrationTest.DynamicTest("IntedrationThreadTest")]
public class ThreadIntegrationDynamicTest : MonoBehaviour {

    private ThreadTask _threadTask;
    private int ThreadTestValue = 0;
    private bool _isEnd = false;

    IEnumerator Start()
    {
        ThreadManager.EntryThread(this, ThreadWorker,onEndThreadWorker);

        while (!_isEnd)
        {
            yield return null;
        }

        IntegrationTest.Pass(this.gameObject);
    }


    void ThreadWorker(ThreadTask task)
    {
        while (ThreadTestValue < 99)
        {
            ThreadTestValue++;
        }
    }

    void onEndThreadWorker(ThreadTask task)
    {
        _isEnd = true;
    }
    
}
