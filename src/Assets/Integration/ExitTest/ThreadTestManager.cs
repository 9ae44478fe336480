/*
 * Runs threads through ThreadManager from UI buttons and measures how batches of them scale. Four
 * counter threads have their values copied to Text fields each frame, and their end callbacks
 * write the final value. For timing, a batch of n ThreadTest loops is started and wall time is
 * counted until ThreadManager reports no running or waiting task, with touchBlock active
 * meanwhile. TimerTestAll uses that flag to run batches of 2, 8, 14, 20 and 26 one after another
 * for ten rounds. Each elapsed time passes through its Text field, which TimerTestAll parses back
 * to average and compare with the 2-thread batch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Amazing;
using UnityEngine.UI;

public class ThreadTestManager : MonoBehaviour {

	/// <summary>
	/// Each instance registers its loop when constructed; waitThreadEnd keeps no reference and
	/// waits on ThreadManager's counts instead of isEnd.
	/// </summary>
	private class ThreadTest
	{
		private Text _textTest = null;
		private int _threadTestValue = 0;
		private ThreadTask _threadTask = null;
		
		public ThreadTest(MonoBehaviour belong)
		{
            _threadTask = ThreadManager.EntryThread(belong,LoopThread,OnEndThread);
		}

		public void LoopThread( ThreadTask task )
		{
            // A fixed count of 100 per thread, so the timed batches differ only in how many
            // threads they start.
            while (_threadTestValue < 100)
			{
				_threadTestValue++;
			}
		}
		
		public void OnEndThread( ThreadTask task )
		{
			_threadTask = null;
		}
		
		public bool isEnd()
		{
            return _threadTask.IsThreadEnd();
		}
	}

    public GameObject touchBlock;

    public Text TextTest0;
	public Text TextTest1;
	public Text TextTest2;
    public Text TextTest3;

    public Text TextTimeTest0;
    public Text TextTimeTest1;
    public Text TextTimeTest2;
    public Text TextTimeTest3;
    public Text TextTimeTest4;

    public Text TextTimeResult;
    public Text TextTimeResultHalf;

    private int ThreadTestValue0 = 0;
    private int ThreadTestValue1 = 0;
    private int ThreadTestValue2 = 0;
    private int ThreadTestValue3 = 0;

    private ThreadTask _threadTask0 = null;
    private ThreadTask _threadTask1 = null;
    private ThreadTask _threadTask2 = null;
    private ThreadTask _threadTask3 = null;

    private float _timeValue0 = 0;
    private float _timeValue1 = 0;
    private float _timeValue2 = 0;
    private float _timeValue3 = 0;
    private float _timeValue4 = 0;


	void Start () 
	{
        // Hidden until a timed run starts; waitThreadEnd shows it for the length of the run.
        touchBlock.SetActive(false);
	}
	
	void Update () 
	{
        // Text is copied only while the field is set and the thread has started. Each end callback
        // clears the field first, so the final text it writes is not overwritten here.
        if (_threadTask0 != null && _threadTask0.IsThreadStart()) {
			TextTest0.text = ThreadTestValue0 + string.Empty;
		}
		
		if (_threadTask1 != null && _threadTask1.IsThreadStart()) {
			TextTest1.text = ThreadTestValue1 + string.Empty;
		}
		
		if (_threadTask2 != null && _threadTask2.IsThreadStart()) {
			TextTest2.text = ThreadTestValue2 + string.Empty;
		}
		
		if (_threadTask3 != null && _threadTask3.IsThreadStart()) {
			TextTest3.text = ThreadTestValue3 + string.Empty;
		}
           
	}

	private void LoopThread0( ThreadTask task )
	{
		// A single increment per call, while threads 1 and 3 loop up to 999,999,999, which still
		// fits in an int.
		ThreadTestValue0++;
	}

	private void OnEndThread0( ThreadTask task )
	{
		_threadTask0 = null;
		TextTest0.text = ThreadTestValue0 + string.Empty;
		TextTest0.text += "\nThread0 END";
	}

	private void LoopThread1( ThreadTask task )
	{
        while (ThreadTestValue1 < 999999999)
		{
			ThreadTestValue1++;
		}
	}
	
	private void OnEndThread1( ThreadTask task )
	{
		_threadTask1 = null;
		TextTest1.text = ThreadTestValue1 + string.Empty;
		TextTest1.text += "\nThread1 END";
	}

	private void LoopThread2( ThreadTask task )
	{
		ThreadTestValue2++;
	}
	
	private void OnEndThread2( ThreadTask task )
	{
		_threadTask2 = null;
		TextTest2.text = ThreadTestValue2 + string.Empty;
		TextTest2.text += "\nThread2 END";
	}

	private void LoopThread3( ThreadTask task )
	{
        while (ThreadTestValue3 < 999999999)
		{
			ThreadTestValue3++;
		}
	}
	
	private void OnEndThread3( ThreadTask task )
	{
		_threadTask3 = null;
		TextTest3.text = ThreadTestValue3 + string.Empty;
		TextTest3.text += "\nThread3 END";
	}

	public void StartThreadAll()
	{

		// All four threads take this component as owner, and each field is simply replaced, so an
		// earlier task reference is dropped.
		_threadTask0 = ThreadManager.EntryThread(this,LoopThread0,OnEndThread0);
        _threadTask1 = ThreadManager.EntryThread(this,LoopThread1,OnEndThread1);
        _threadTask2 = ThreadManager.EntryThread(this,LoopThread2,OnEndThread2);
        _threadTask3 = ThreadManager.EntryThread(this,LoopThread3,OnEndThread3);

	}

	public void StartThread0()
	{
		_threadTask0 = ThreadManager.EntryThread(this,LoopThread0,OnEndThread0);
	}

	public void StartThread1()
	{
        _threadTask1 = ThreadManager.EntryThread(this, LoopThread1, OnEndThread1);
	}

    
    public void StartThread2()
    {
        _threadTask2 = ThreadManager.EntryThread(this, LoopThread2, OnEndThread2);
    }

    public void StartThread3()
    {
        _threadTask3 = ThreadManager.EntryThread(this, LoopThread3, OnEndThread3);
    }
    
    
    
	public void ResetThreadAll()
	{
		// string
		TextTest0.text = "0";
		TextTest1.text = "0";
		TextTest2.text = "0";
		TextTest3.text = "0";

		// Thread
		ThreadTestValue0 = 0;
		ThreadTestValue1 = 0;
		ThreadTestValue2 = 0;
		ThreadTestValue3 = 0;

		// References are cleared before AbortThreadAll, so Update stops copying counters at once.
		_threadTask0 = null;
		_threadTask1 = null;
		_threadTask2 = null;
		_threadTask3 = null;

        //アプリケーション終了時に呼ぶ処理
        ThreadManager.AbortThreadAll();
	}

    /// <summary>
    /// スレッドの処理時間を計測する -2個基準
    /// </summary>
    public void StartThreadTest0(int num)
    {
        float time = Time.realtimeSinceStartup;
        // The start time is taken before the threads are created, so their setup counts toward the
        // measured time.
        StartCoroutine(waitThreadEnd(time, num, TextTimeTest0));
    }

    /// <summary>
    /// スレッドの処理時間を計測する -8個基準
    /// </summary>
    public void StartThreadTest1(int num)
    {
        float time = Time.realtimeSinceStartup;
        StartCoroutine(waitThreadEnd(time, num, TextTimeTest1));
    }

    /// <summary>
    /// スレッドの処理時間を計測する -14個基準
    /// </summary>
    public void StartThreadTest2(int num)
    {
        float time = Time.realtimeSinceStartup;
        StartCoroutine(waitThreadEnd(time, num, TextTimeTest2));
    }

    /// <summary>
    /// スレッドの処理時間を計測する -20個基準
    /// </summary>
    public void StartThreadTest3(int num)
    {
        float time = Time.realtimeSinceStartup;
        StartCoroutine(waitThreadEnd(time, num, TextTimeTest3));
    }

    /// <summary>
    /// スレッドの処理時間を計測する -26個基準
    /// </summary>
    public void StartThreadTest4(int num)
    {
        float time = Time.realtimeSinceStartup;
        StartCoroutine(waitThreadEnd(time, num, TextTimeTest4));
    }

    public void StartThreadTimerTest()
    {
        _timeValue0 = 0.0f;
        _timeValue1 = 0.0f;
        _timeValue2 = 0.0f;
        _timeValue3 = 0.0f;
        _timeValue4 = 0.0f;
        StartCoroutine(TimerTestAll());
    }

    private IEnumerator waitThreadEnd(float startTime,int num,Text timeText)
    {
        touchBlock.SetActive(true);
        for (int i = 0; i < num; i++)
        {
            new ThreadTest(this);
        }
        timeText.text = "計測中";
        // The wait ends only when ThreadManager counts no running and no waiting task, so other
        // tasks it holds also lengthen the measured time.
        while (ThreadManager.TaskNum + ThreadManager.TaskWaitNum > 0)
        {
            yield return null;
        }
        float time = Time.realtimeSinceStartup - startTime;
        // Elapsed seconds are written as plain text; TimerTestAll reads this back with
        // float.Parse.
        timeText.text = time + string.Empty;
        touchBlock.SetActive(false);
    }

    private IEnumerator TimerTestAll()
    {
        // Ten rounds of all five batch sizes; the sums are divided by this at the end.
        int loopNum = 10;

        for (int i = 0; i < loopNum;i++)
        {
            for (int j = 0; j < 5 ;j++)
            {
                switch(j)
                {
                    case 0: StartThreadTest0(2); break;
                    case 1: StartThreadTest1(8); break;
                    case 2: StartThreadTest2(14); break;
                    case 3: StartThreadTest3(20); break;
                    case 4: StartThreadTest4(26); break;
                }

                // StartThreadTestN runs waitThreadEnd up to its first yield at once, so touchBlock
                // is already active here and this loop waits for that batch to finish.
                while(touchBlock.activeSelf)
                {
                    yield return null;
                }
            }

            _timeValue0 += float.Parse(TextTimeTest0.text);
            _timeValue1 += float.Parse(TextTimeTest1.text);
            _timeValue2 += float.Parse(TextTimeTest2.text);
            _timeValue3 += float.Parse(TextTimeTest3.text);
            _timeValue4 += float.Parse(TextTimeTest4.text);
        }

        _timeValue0 /= loopNum;
        _timeValue1 /= loopNum;
        _timeValue2 /= loopNum;
        _timeValue3 /= loopNum;
        _timeValue4 /= loopNum;

        // Each factor is the batch size over 2 (8/2 = 4, 14/2 = 7, and so on), so a rate is the
        // measured time over the time that linear scaling from the 2-thread batch predicts.
        // Example: 0.1 s for 2 threads and 0.2 s for 8 gives rate1 = 0.2 / 0.4 = 0.5, shown as 2倍.
        float rate1 = _timeValue1 / (_timeValue0 * 4.0f);
        float rate2 = _timeValue2 / (_timeValue0 * 7.0f);
        float rate3 = _timeValue3 / (_timeValue0 * 10.0f);
        float rate4 = _timeValue4 / (_timeValue0 * 13.0f);

        TextTimeTest0.text = string.Empty + _timeValue0;
        TextTimeTest1.text = string.Empty + (1.0f/rate1) + "倍";
        TextTimeTest2.text = string.Empty + (1.0f/rate2) + "倍";
        TextTimeTest3.text = string.Empty + (1.0f/rate3) + "倍";
        TextTimeTest4.text = string.Empty + (1.0f/rate4) + "倍";

        int res = 0;

        // Checks from the largest batch down: res becomes the largest k from 1 to 4 whose rate is
        // at most 1, or 0 when every rate is above 1.
        if (rate4 > 1.0f)
        {
            if (rate3 > 1.0f)
            {
                if (rate2 > 1.0f)
                {
                    if (rate1 > 1.0f)
                    {
                        res = 0;
                    }
                    else
                    {
                        res = 1;
                    }
                }
                else
                {
                    res = 2;
                }
            }
            else
            {
                res = 3;
            }
        }
        else
        {
            res = 4;
        }

        int resHalf = 0;
        // Same cascade with a threshold of 0.6, shown as 1/0.6 = 1.67 in the text.
        float speedRate = 0.6f;

        if (rate4 > speedRate)
        {
            if (rate3 > speedRate)
            {
                if (rate2 > speedRate)
                {
                    if (rate1 > speedRate)
                    {
                        resHalf = 0;
                    }
                    else
                    {
                        resHalf = 1;
                    }
                }
                else
                {
                    resHalf = 2;
                }
            }
            else
            {
                resHalf = 3;
            }
        }
        else
        {
            resHalf = 4;
        }


        // Maps index 0 to 4 onto batch size 2, 8, 14, 20 or 26; for example, res 3 gives 2 + 18 =
        // 20.
        res = 2 + res * 6;
        resHalf = 2 + resHalf * 6;

        TextTimeResult.text = "効率が下がるのは" + res + "個以降\n（2個基準の10回平均から算出）";
        TextTimeResultHalf.text = "効率が" + (1.0f/speedRate).ToString("N2") + "倍速から下がるのは" + resHalf + "個以降\n（2個基準の10回平均から算出）";
        
        //スレッド終了処理の再確認
        ThreadManager.AbortThreadAll();

        System.GC.Collect();
    }
}
