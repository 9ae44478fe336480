/*
 * Tests LocalFileManager by reading fixed files under TestData and comparing the results with the
 * arrays held in this class, or by writing two files and checking that they exist. Start runs one
 * group, chosen by mode and isAsync from the inspector. Each test reports its own pass or fail, so
 * one run reports several results. The synchronous tests check the return value at once; the
 * asynchronous ones hand this component and a callback to the manager, and the checks run in that
 * callback with the result taken from task.commonParam. The line-by-line CSV read keeps its row
 * position in _index across callbacks.
 */
using UnityEngine;
using Amazing;
using Amazing.LocalIO;
using System;
using System.Text;

public class LocalFileIntegrationTest : MonoBehaviour {

    // 読み込み、書き込みの実行を選択
    public enum TestMode
    {
        READ,
        WRITE
    }


    // testByteData に対応するバイト列
    private byte[] testByteData = {0,1,2,3,4,5,6,7,8,9};

    // testTextData1 に対応する文字列データ
    private string[] testTextData = {"1.インテグレーションテスト","2.改行","3.終了"};
    
    // testTextData2 に対応する多次元文字列データ
    private string[][] testTextData2 = new string[][]{ 
        new string[] {"int","float","string","datetime","comma","double_quotes"},
        new string[] {"1","1.1","aaa","2016/04/25 00:00:00","1,2,3","\"かにかに\""},
        new string[] {"2","1.2","にほんご","2016/04/26 00:00:00","|1,2,3|","ひとつだけ\"があるパターン"},
        new string[] {"3","1.3","日本語","2016/04/27 23:59:59","|1,2,3||4,5,6|","\"にほんご\"と\"英語\""}
    };

    public bool isAsync;                // 同期フラグ
    public TestMode mode;               // いずれかを選択するとそのテストのみ実行される

    private LocalFileManager _localFileManager;

    private int _index; // 1行ずつ読み込みするときに一時的に使用するインデックス
	
	void Start () 
    {
        // ライブラリ初期化
        _localFileManager = Singleton<LocalFileManager>.CreateInstance();

        // 処理選択
        switch(mode)
        {
            // 読み込み
            case TestMode.READ:
                // Only the asynchronous group includes the line-by-line CSV read.
                if (!isAsync)
                {
                    // 読み込みの同期テスト
                    SpriteSyncTest();
                    ByteArraySyncTest();
                    StringSyncTest();
                    TextureSyncTest();
                }
                else
                {
                    // 読み込みの非同期テスト
                    SpriteAsyncTest();
                    ByteArrayAsyncTest();
                    StringAsyncTest();
                    StringLineAsyncTest();
                    TextureAsyncTest();
                }
                break;

            // 書き込み
            case TestMode.WRITE:
                if (!isAsync)
                {
                    TestDataWriteTest();
                }
                else
                {
                    TestDataWriteAsyncTest();
                }
                break;
        }
    }
	

    #region 同期

    private void SpriteSyncTest()
    {
        // The path is relative and is resolved by LocalFileManager; TextureSyncTest loads the same
        // image as a Texture2D.
        var sprite = _localFileManager.readFileSprite("TestData/Image/201.png", TextureFormat.RGBA32, false, false);
        IntegrationTest.Assert(sprite != null);
        var spriteGameObject = new GameObject("SpriteRendererTest");
        // The synchronous sprite sits at x = 5 and the asynchronous one at x = -5, so the two
        // never overlap on screen.
        spriteGameObject.transform.position = new Vector3(5.0f,0.0f,0.0f);
        var rendererTest = spriteGameObject.AddComponent<SpriteRenderer>();
        rendererTest.sprite = sprite;
        IntegrationTest.Pass(spriteGameObject);

    }

    private void ByteArraySyncTest()
    {
        byte[] readBuf = _localFileManager.readFileByteArray("TestData/Data/test_data");
        IntegrationTest.Assert(readBuf != null);
        // A length mismatch is reported first; the loop then compares bytes one by one and fails
        // with the index and value of each byte that differs.
        IntegrationTest.Assert(readBuf.Length == testByteData.Length);
        for (int i = 0; i < readBuf.Length; i++)
        {
            if (readBuf[i] != testByteData[i])
            {
                IntegrationTest.Fail("readBuf[" + i + "] = " + readBuf[i]);
            }
        }
        IntegrationTest.Pass();
    }


    private void StringSyncTest()
    {
        string textString = _localFileManager.readFileString("TestData/Text/text_data.txt");
        IntegrationTest.Assert(textString != null);
        // A file reading "1.インテグレーションテスト,2.改行,3.終了" gives three pieces, and empty pieces, such as
        // one after a trailing comma, are dropped before the count is compared.
        string[] stringArray = textString.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
        IntegrationTest.Assert(stringArray.Length == testTextData.Length);
        for (int i = 0; i < stringArray.Length; i++)
        {
            if (stringArray[i] != testTextData[i])
            {
                IntegrationTest.Fail("tempArray[" + i + "] = " + stringArray[i]);
            }
        }
        IntegrationTest.Pass();
    }

    private void TextureSyncTest()
    {
        Texture2D texture = _localFileManager.readFileTexture2D("TestData/Image/201.png", TextureFormat.RGBA32, false, false);
        IntegrationTest.Assert(texture != null);
        // Needs a scene object named "Cube" with a MeshRenderer; otherwise GameObject.Find returns
        // null and the next line throws.
        var testGameObject = GameObject.Find("Cube");
        var testRenderer = testGameObject.GetComponent<MeshRenderer>();
        // Assigning through .material gives this renderer its own material instance, leaving the
        // shared material untouched.
        testRenderer.material.mainTexture = texture;
        IntegrationTest.Pass();
    }

    #endregion

    #region 書き込み

    private void TestDataWriteTest()
    {
        // Earlier outputs are deleted first, so the isFile checks below only see files this run
        // wrote.
        _localFileManager.deleteFile("TestData/Text/", "write_test_data_from_byte.txt");
        _localFileManager.deleteFile("TestData/Text/", "write_test_data_from_string.txt");

        string text = "あいうえお\n123かきくabc\nkdlvhna;lkh:";

        // The same text is written once as UTF-8 bytes and once as a string, one file per
        // overload.
        byte[] writeBuf = Encoding.UTF8.GetBytes(text);
        _localFileManager.writeFileData("TestData/Text/", "write_test_data_from_byte.txt", writeBuf, true);
        _localFileManager.writeFileData("TestData/Text/", "write_test_data_from_string.txt", text, true);

        // Only existence is checked, not the content of either file.
        if(_localFileManager.isFile("TestData/Text/", "write_test_data_from_byte.txt"))
        {
            IntegrationTest.Pass();
        }
        else
        {
            IntegrationTest.Fail();
        }

        if (_localFileManager.isFile("TestData/Text/", "write_test_data_from_string.txt"))
        {
            IntegrationTest.Pass();
        }
        else
        {
            IntegrationTest.Fail();
        }
    }

    #endregion


    #region 非同期
    private void SpriteAsyncTest()
    {
        // The checks move to onEndSpriteAsyncTest, which the manager calls with the finished
        // ThreadTask.
        _localFileManager.readAsyncFileSprite("TestData/Image/201.png",this,onEndSpriteAsyncTest,TextureFormat.RGBA32, false, false);
    }

    private void onEndSpriteAsyncTest(ThreadTask task)
    {
        // The "as" cast yields null if commonParam holds anything but a Sprite, and the assert
        // then catches it.
        var sprite = task.commonParam as Sprite;
        IntegrationTest.Assert(sprite != null);
        var spriteGameObject = new GameObject("SpriteRendererAsyncTest");
        spriteGameObject.transform.position = new Vector3(-5.0f,0.0f,0.0f);
        var rendererTest = spriteGameObject.AddComponent<SpriteRenderer>();
        rendererTest.sprite = sprite;
        IntegrationTest.Pass(spriteGameObject);
    }

    private void ByteArrayAsyncTest()
    {
        _localFileManager.readAsyncFileByteArray("TestData/Data/test_data",this, onEndByteArrayAsyncTest);
    }

    private void onEndByteArrayAsyncTest(ThreadTask task)
    {
        // Same comparison as ByteArraySyncTest, on the byte array the manager placed in
        // commonParam.
        byte[] readBuf = task.commonParam as byte[];
        IntegrationTest.Assert(readBuf != null);
        IntegrationTest.Assert(readBuf.Length == testByteData.Length);
        for (int i = 0; i < readBuf.Length; i++)
        {
            if (readBuf[i] != testByteData[i])
            {
                IntegrationTest.Fail("readBuf[" + i + "] = " + readBuf[i]);
            }
        }
        IntegrationTest.Pass();
    }

    private void StringAsyncTest()
    {
        _localFileManager.readAsyncFileString("TestData/Text/text_data.txt",this, onEndStringAsyncTest);
    }

    private void onEndStringAsyncTest(ThreadTask task)
    {
        // Same check as StringSyncTest, on the string delivered in commonParam.
        var textString = task.commonParam as string;
        IntegrationTest.Assert(textString != null);
        string[] stringArray = textString.Split(new string[1] { "," }, StringSplitOptions.RemoveEmptyEntries);
        IntegrationTest.Assert(stringArray.Length == testTextData.Length);
        for (int i = 0; i < stringArray.Length; i++)
        {
            if (stringArray[i] != testTextData[i])
            {
                IntegrationTest.Fail("tempArray[" + i + "] = " + stringArray[i]);
            }
        }

        IntegrationTest.Pass();

    }


    private void StringLineAsyncTest()
    {
        // Reset before each read, because readStringOneLine indexes testTextData2 with it and
        // advances it once per line.
        _index = 0;
        // readStringOneLine gets each line as it is read, and onEndStringLineAsyncTest runs once
        // when all are done.
        _localFileManager.readAsyncFileStringLine("TestData/Text/text_data.csv",this,readStringOneLine, onEndStringLineAsyncTest);
    }

    private void readStringOneLine(string lineString)
    {
        // Cells are split on tabs, so values holding commas, bars or quotes stay whole. With
        // RemoveEmptyEntries, an empty cell would be dropped and would shift later cells one
        // column left. For example, the second line should give "1", "1.1", "aaa" and so on,
        // compared with row 1.
        string[] stringArray = lineString.Split(new string[1] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
        for (int j = 0; j < stringArray.Length; j++)
        {
            if (stringArray[j] != testTextData2[_index][j])
            {
                IntegrationTest.Fail("stringArray[" + j + "] = " + stringArray[j]);
            }
        }

        _index++;
    }

    private void onEndStringLineAsyncTest(ThreadTask task)
    {
        // Passes unconditionally; any mismatch has already been reported as a fail from
        // readStringOneLine.
        IntegrationTest.Pass();
    }

    private void TextureAsyncTest()
    {
        _localFileManager.readAsyncFileTexture2D("TestData/Image/201.png",this,onEndTextureAsyncTest,TextureFormat.RGBA32, false, false);
    }


    private void onEndTextureAsyncTest(ThreadTask task)
    {
        Texture2D texture = task.commonParam as Texture2D;
        IntegrationTest.Assert(texture != null);
        // Uses a separate object, "CubeAsync", so the synchronous and asynchronous textures land
        // on different cubes.
        var testGameObject = GameObject.Find("CubeAsync");
        var testRenderer = testGameObject.GetComponent<MeshRenderer>();
        testRenderer.material.mainTexture = texture;
        IntegrationTest.Pass();
    }
    #endregion



    #region 非同期の書き込み
    private void TestDataWriteAsyncTest()
    {
        // These file names differ from the synchronous write test, so the two modes never delete
        // each other's output.
        _localFileManager.deleteFile("TestData/Text/", "write_async_test_data_from_byte.txt");
        _localFileManager.deleteFile("TestData/Text/", "write_async_test_data_from_string.txt");

        string text = "あいうえお\n123かきくabc\nkdlvhna;lkh:";

        byte[] writeBuf = Encoding.UTF8.GetBytes(text);
        // Each write has its own callback, which checks only the file that write produced.
        _localFileManager.writeAsyncFileData("TestData/Text/", "write_async_test_data_from_byte.txt", writeBuf,this,onEndTestDataWriteAsyncTestFromByte,true);
        _localFileManager.writeAsyncFileData("TestData/Text/", "write_async_test_data_from_string.txt", text,this,onEndTestDataWriteAsyncTestFromString,true);
    }

    private void onEndTestDataWriteAsyncTestFromByte(ThreadTask task)
    {
        if (_localFileManager.isFile("TestData/Text/", "write_async_test_data_from_byte.txt"))
        {
            IntegrationTest.Pass();
        }
        else
        {
            IntegrationTest.Fail();
        }
    }

    private void onEndTestDataWriteAsyncTestFromString(ThreadTask task)
    {
        if (_localFileManager.isFile("TestData/Text/", "write_async_test_data_from_string.txt"))
        {
            IntegrationTest.Pass();
        }
        else
        {
            IntegrationTest.Fail();
        }
    }
    #endregion
}
