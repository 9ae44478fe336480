/*
 * Runs a line-based scenario script against an AdvScene. AdvScriptManager turns the text into one
 * AdvScriptParseData per line, with each line typed by a per-code parameter table. A coroutine
 * then walks the entries in order, and each entry calls into the scene's group controllers, sprite
 * dictionaries and audio manager. All progress control goes through the static AdvScriptState bit
 * flags, stop count and wait, which every controller and entry shares; text lines, selects, waits
 * and skip mode read and set these flags to decide where a run stops and where the next one
 * resumes. parseAdvScript must be called first; after that, ExeAdvScript advances to the next stop
 * point, ExeAdvScriptSkipMode repeats runs until a select or the scene's end, and IsAdvScriptEnd
 * reports whether the last line has been passed.
 */
using System;
using UnityEngine;
using System.Collections;

using Amazing; // for C#用のエビ天拡張用namespace

using Allavo;
using Allavo.Domain;
using Allavo.Domain.Core;
using Allavo.Scene;

// ADVコントローラークラス★
namespace Allavo.View.Adv {
	/// <summary>
	/// Holds one parsed script and the scene it drives. Every method that touches progress also
	/// reads or changes the static AdvScriptState, so two controllers alive at the same time share
	/// one set of flags.
	/// </summary>
	public class AdvController {
		// ゲームシーンクラス
		private Allavo.Scene.AdvScene _advScene = null;

		// シナリオスクリプト管理クラス
		private AdvScriptManager _scriptManager = null;

		// 最後に作られたコントローラーの番号 / このコントローラーの番号
		private static int _lastNo = 0;
		/// <summary>
		/// _no is this instance's 1-based creation order, taken from the static counter _lastNo;
		/// the finalizer compares the two to learn whether a newer controller has been made since.
		/// </summary>
		private int _no = 0;



		// selectタグにおける分岐選択数を返す
		public int SelectNum {
			get {
				// The value comes from the manager's selectNum, the first parameter of the last
				// code-30 line parsed; reading it before parseAdvScript throws
				// NullReferenceException because _scriptManager is still null.
				return _scriptManager.selectNum;
			}
		}



		// コンストラクタ
		public AdvController(Allavo.Scene.AdvScene advScene){
			// The scene is passed to every line a run executes, and skip mode asks it through
			// EndAdvScript whether to stop looping.
			_advScene = advScene;
			// Pre-increment makes the first controller 1, the second 2 and so on, so _lastNo
			// always holds the newest number.
			_no = ++_lastNo;


		}



		// デストラクタ
		~AdvController(){
			//==========
			// ステート初期化（後に作られたコントローラーが動いていなければ）
			//==========
			if(_no == _lastNo){
				// This runs at garbage collection, not at a fixed point in play. Only when this is
				// still the newest controller are the shared flags, stop count and wait cleared,
				// so collecting an older controller leaves a newer one's run untouched.
				AdvScriptState.Init();
			}

			_advScene = null;
		}



		// テキストファイル内容から各種シナリオパラメータを取得
		public void parseAdvScript(string advScript){
			// シナリオスクリプト管理インスタンス
			_scriptManager = new AdvScriptManager(advScript);
		}



		// 強制的にスクリプトを実行
		public void ForceExeAdvScript(int code, Allavo.Scene.AdvScene advScene){
			// スクリプト管理クラスが無ければ終了
			if(_scriptManager == null){
				// Before parseAdvScript there is no entry to borrow the handlers from, so the call
				// is ignored.
				return;
			}

			// Only codes 34 to 38 have an effect; any other code passes through the manager
			// without doing anything.
			_scriptManager.ForceExeAdvScript(code, advScene);
		}



		// スクリプト実行終了
		public bool IsAdvScriptEnd(){
			// スクリプト管理クラスが無ければ終了
			if(_scriptManager == null){
				// Without a parsed script this reports not ended rather than ended.
				return false;
			}

			// テキスト表示中であれば終了
			if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.TextPut)){
				// While TextPut is set the script counts as running, even if every line has
				// already been executed.
				return false;
			}

			// True once the run index has passed the last parsed line.
			return _scriptManager.IsAdvScriptEnd();
		}



		// シナリオスクリプトを実行（スキップ）
		public IEnumerator ExeAdvScriptSkipMode(){
			//==========
			// スキップフラグを立てる
			//==========
			AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.SkipMode);

			//==========
			// スキップ中
			//==========
			while(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.SkipMode)){
				//==========
				// テキスト表示中フラグ下す
				//==========
				AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.TextPut);

				//==========
				// テキスト表示スキップフラグを立てる
				//==========
				AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.TextPutSkip);

				//==========
				// スクリプトスキップフラグを立てる
				//==========
				AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.ScriptSkip);



				//==========
				// 再生中のスクリプトファイル処理実行終了待ち
				//==========
				// スクリプトファイル終了
				yield return WaitScriptLoadStop();



				//==========
				// シナリオスクリプト実行
				//==========
				yield return ExeAdvScript();

				// Each pass has already done three things: it cleared TextPut, set TextPutSkip and
				// ScriptSkip so waits inside the run yield no frames, and waited for the previous
				// run to set ScriptLoadStop. It then ran ExeAdvScript to its next stop. This yield
				// gives one frame before EndAdvScript is checked and the next pass begins.
				yield return null;

				// 選択モードに入り次のシナリオがない場合、ループを抜ける
				if(_advScene.EndAdvScript()){
					// The loop also ends without this break when a select line clears SkipMode
					// inside ExeAdvScript_Select. Either way, the three skip flags below are
					// cleared and SelectMode stays set.
					break;
				}

			}

			//==========
			// テキスト表示中フラグ下す
			//==========
			AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.TextPut);

			//==========
			// テキスト表示スキップフラグを下す
			//==========
			AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.TextPutSkip);

			//==========
			// スクリプトスキップフラグを下す
			//==========
			AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.ScriptSkip);

		}




		// 現在の行からシナリオスクリプトを実行
		public IEnumerator ExeAdvScript(){
			//==========
			// スクリプト管理インスタンスがなければ終了
			//==========
			if(_scriptManager == null){
				// Before parseAdvScript this coroutine ends at once without touching any flag.
				yield break;
			}



			//==========
			// 選択肢表示中の場合終了
			//==========
			if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.SelectMode)){
				// While a select menu is open a call does not advance; the select button callback
				// restarts the script through the scene instead.
				yield break;
			}

			//==========
			// テキスト表示中ならばテキスト表示スキップフラグを立てて終了
			//==========
			if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.TextPut)){
				// テキスト表示スキップフラグを立てて終了
				AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.TextPutSkip);

				// During text display a call only raises TextPutSkip. No line runs and the
				// position stays put, so advancing needs a later call once TextPut is cleared.
				yield break;
			}



			//==========
			// スクリプトが実行中の場合の処理
			//==========
			if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.ScriptLoadStart)){
				//==========
				// スクリプトスキップフラグを立てる
				//==========
				AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.ScriptSkip);


				//==========
				// スクリプトファイル終了
				//==========
				yield return WaitScriptLoadStop();


				//==========
				// スキップフラグが立っていなければ
				// スクリプトスキップフラグを下す
				//==========
				if(!AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.SkipMode)){
					// ScriptSkip made the earlier run's waits return without frames, so that run
					// reached its stop quickly. Outside skip mode the flag is cleared so the new
					// run waits normally; in skip mode it stays on for the whole skip.
					AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.ScriptSkip);
				}




			//==========
			// スクリプトが一回も実行されていないときはスクリプト読み込みスタートフラグを立てる
			//==========
			} else {
				// The first call only marks that a run has begun. Later calls see ScriptLoadStart
				// and first wait for the previous run to stop before starting another.
				AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.ScriptLoadStart);

			}







			//==========
			// 制御パラメータクリア / シナリオスクリプト実行
			//==========
			yield return _scriptManager.ExeAdvScript(_advScene);



		}





		// スクリプトファイル終了
		private IEnumerator WaitScriptLoadStop(){
			// Polls once per frame until ScriptLoadStop is set. A manager run sets it when it
			// stops at a text or select line or runs out of lines; if no run ever sets it, this
			// never returns.
			while(true){
				// スクリプトファイル終了
				if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.ScriptLoadStop)){
					break;
				}
				yield return null;
			}
		}





		// ***** シナリオスクリプト管理クラス *****************************
		private class AdvScriptManager {
			// スクリプトインデックス
			private int _scriptIndex = 0;

			// スクリプトパース制御クラスリスト
			private  System.Collections.Generic.List<AdvScriptParseData> _parseDataList = null;
			/// <summary>
			/// Caches the list count after parsing; the run loop and IsAdvScriptEnd compare
			/// _scriptIndex against it.
			/// </summary>
			private int _parseDataNum = 0;

			/// <summary>
			/// Set during parsing from the first parameter of a code-30 line; a later select line
			/// overwrites an earlier one's count.
			/// </summary>
			public int selectNum = 0;









			/// <summary>
			/// Row code-1 lists the parameter types for that code, so code 1 uses row 0 and code 41
			/// the last row. A code below 1 or above 41 makes parsing throw
			/// IndexOutOfRangeException. Each comma-separated field is converted with the type at
			/// the same position, and an empty row means the code takes no parameters.
			/// </summary>
			public Type[][] paramTypeArray = new Type[41][]{
				new Type[]{typeof(int), typeof(string), typeof(string), typeof(int), typeof(int), typeof(int), typeof(float), typeof(float), typeof(float), typeof(float)},	// コード = 1
				new Type[]{typeof(int)},	// コード = 2
				new Type[]{typeof(int)},	// コード = 3
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(float), typeof(float), typeof(int), typeof(int)},	// コード = 4
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(int)},	// コード = 5
				new Type[]{typeof(int), typeof(int)},	// コード = 6
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(int), typeof(float), typeof(float)},	// コード = 7
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(float), typeof(float), typeof(int), typeof(int)},	// コード = 8
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(int)},	// コード = 9
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(float), typeof(float), typeof(int)},	// コード = 10
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(float), typeof(float), typeof(float), typeof(float), typeof(int)},	// コード = 11
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(float), typeof(float), typeof(int)},	// コード = 12
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(int)},	// コード = 13
				new Type[]{typeof(float), typeof(float), typeof(int), typeof(int)},	// コード = 14
				new Type[]{typeof(int)},	// コード = 15
				new Type[]{typeof(int), typeof(float), typeof(float)},	// コード = 16
				new Type[]{typeof(int)},	// コード = 17
				new Type[]{typeof(float), typeof(float), typeof(float), typeof(float), typeof(int)},	// コード = 18
				new Type[]{typeof(int)},	// コード = 19
				new Type[]{typeof(float), typeof(float), typeof(float), typeof(float), typeof(int)},	// コード = 20
				new Type[]{typeof(int)},	// コード = 21
				new Type[]{typeof(int)},	// コード = 22
				new Type[]{typeof(int)},	// コード = 23
				new Type[]{typeof(int)},	// コード = 24
				new Type[]{typeof(int)},	// コード = 25
				new Type[]{typeof(int)},	// コード = 26
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(int)},	// コード = 27
				new Type[]{typeof(float), typeof(float), typeof(float)},	// コード = 28
				new Type[]{},	// コード = 29
				new Type[]{typeof(int), typeof(string), typeof(string), typeof(string)},	// コード = 30
				new Type[]{typeof(int)},	// コード = 31
				new Type[]{},	// コード = 32
				new Type[]{typeof(int), typeof(float)},	// コード = 33
				new Type[]{},	// コード = 34
				new Type[]{},	// コード = 35
				new Type[]{},	// コード = 36
				new Type[]{},	// コード = 37
				new Type[]{},	// コード = 38
				new Type[]{typeof(int), typeof(int), typeof(int), typeof(int), typeof(int)},	// コード = 39
				new Type[]{},	// コード = 40
				new Type[]{},	// コード = 41
			};



			// コンストラクタ
			public AdvScriptManager(string advScript){
				// Each line becomes one entry in file order, so a list index equals a line index
				// and _scriptIndex acts as a line number. After the loop the shared AdvScriptState
				// is fully reset, so parsing a new script also discards the flags of any run in
				// progress.
				_parseDataList = new System.Collections.Generic.List<AdvScriptParseData>();

				// スクリプトを改行で分解
				string[] scriptLineArray = advScript.Split(new string[]{"\n"}, System.StringSplitOptions.None);


				// Lines are split on \n only, and every line must start with an integer code,
				// including a final empty line after a trailing newline; int.Parse throws on a
				// blank line. An empty script throws for the same reason, so a constructed manager
				// always has at least one entry.
				int scriptLineNum = scriptLineArray.Length;

				// スクリプトを一行ずつ分解
				for(int scriptLineCnt = 0; scriptLineCnt < scriptLineNum; scriptLineCnt++){
					// スクリプトを半角スペースで分解
					string[] scriptTagArray = scriptLineArray[scriptLineCnt].Split(new string[]{" "}, System.StringSplitOptions.RemoveEmptyEntries);

					// タグ数
					int scriptTagNum = scriptTagArray.Length - 1;


					// 命令コード取得
					int scriptCode = int.Parse(scriptTagArray[0]);

					// スクリプトタグ
					string scriptTag = string.Empty;

					// スクリプトタグ配列が1個以上であれば取得
					if(scriptTagNum > 0){
						// Only the token after the first run of spaces is kept as the parameter
						// string, so parameters cannot contain a space and any further tokens on
						// the line are dropped. Because of RemoveEmptyEntries, several spaces in a
						// row count as one.
						scriptTag = scriptTagArray[1];
					}

					// パーサデータインスタンス
					AdvScriptParseData parseData = new AdvScriptParseData(scriptCode, scriptTag, paramTypeArray[scriptCode - 1]);
					// Example: the line "2 30" gives code 2, parameter string "30" and table row
					// 1, so paramList holds the int 30.
					_parseDataList.Add(parseData);



					//==========
					// 選択肢の数を取得
					//==========
					if(scriptCode == 30){
						// 選択肢の数
						selectNum = (int)parseData.paramList[0];
					}
				}


				// データクラスの数
				_parseDataNum = _parseDataList.Count;



				//==========
				// ステート初期化
				//==========
				AdvScriptState.Init();
			}



			// 強制的にスクリプトを実行
			public void ForceExeAdvScript(int code, Allavo.Scene.AdvScene advScene){
				// Only the handlers for codes 34 to 38 are reachable here. They read no
				// parameters, so entry 0 serves as an instance to call them on whatever line it
				// holds. The branch filter and switch in ExeAdvScript are bypassed.
				if(code == 34){
					_parseDataList[0].ExeAdvScript_WindowOn(advScene);

				} else if(code == 35){
					_parseDataList[0].ExeAdvScript_WindowOff(advScene);

				} else if(code == 36){
					_parseDataList[0].ExeAdvScript_Auto(advScene);

				} else if(code == 37){
					_parseDataList[0].ExeAdvScript_AutoEnd(advScene);

				} else if(code == 38){
					_parseDataList[0].ExeAdvScript_TouchInvalid(advScene);

				}
			}



			// スクリプト実行終了
			public bool IsAdvScriptEnd(){
				// The index only moves forward, so a finished manager stays finished until
				// parseAdvScript creates a new one.
				if(_scriptIndex >= _parseDataNum){
					return true;
				}

				return false;
			}




			// データパースリストのデータをシーンに反映
			public IEnumerator ExeAdvScript(Allavo.Scene.AdvScene advScene){
				//==========
				// 途中停止解除
				//==========
				AdvScriptState.Reset();



				//==========
				// データクラスのインデックスループ
				//==========
				while(_scriptIndex < _parseDataNum){
					// スクリプトパースデータ
					AdvScriptParseData parseData = _parseDataList[_scriptIndex];

					//==========
					// コード別にシーンに反映
					//==========
					parseData.ExeAdvScript(advScene);



					//==========
					// スクリプトファイル終了
					//==========
					if(AdvScriptState.isScriptLoadStop){
						// 選択モードであれば次に進める
						if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.SelectMode)){
							// A select line has run and opened its menu, so the index moves past
							// it and the next run starts after it. A stop at a text line keeps the
							// index, so that line runs again as the first line of the next run,
							// after Reset has zeroed the stop count.
							_scriptIndex++;
						}

						// Example with lines text A then text B: run 1 shows A with stop count 1.
						// At B the count reaches 2, ScriptLoadStop is set, B is not shown and the
						// run ends with the index still on B. Run 2 resets, shows B with count 1
						// and goes on.
						yield break;

					}


					// リストインデックス加算
					_scriptIndex++;



					//==========
					// ウエイトがあれば処理停止
					//==========
					if(AdvScriptState.wait > 0){
						// The wait comes from a code-2 line just executed. The index has already
						// been advanced, so after waiting the loop continues with the next line.
						yield return WaitAdvScript(AdvScriptState.wait);

						// Clearing the wait keeps it from pausing again after the next line.
						AdvScriptState.SetWait(0);
					}

				} // while

				// Reaching the end of the list also sets ScriptLoadStop, so the controller's
				// WaitScriptLoadStop returns after a run that simply used up every line.
				AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.ScriptLoadStop);

			}


			// スクリプト実行待ち
			private IEnumerator WaitAdvScript(int wait){
				// Counting from wait down to 0 inclusive yields wait + 1 frames, so 3 gives 4.
				// While ScriptSkip is set no frame is yielded and the wait costs nothing. The flag
				// is checked on every step, so setting it partway cuts off the rest of the wait.
				for(int cnt = wait; cnt >= 0; cnt--){
					//==========
					// スキップ中はフレームを返さない
					//==========
					if(!AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.ScriptSkip)){
						yield return null;
					}
				}
			}



		} // end of AdvScriptManager





		// ***** シナリオスクリプトパース制御クラス *****************************
		private class AdvScriptParseData {
			// 命令コード
			public int scriptCode = -1;

			// シナリオスクリプトパラメータリスト
			public System.Collections.Generic.List<System.Object> paramList;



			// プレイ中のボイスID
			private int _playVoiceId = -1;

			// プレイ中のSEID
			private int _playSeId = -1;

			// プレイ中のBGMID
			private int _playBgmId = -1;



			// コンストラクタ
			public AdvScriptParseData(int code, string paramStr, Type[] paramTypeArray){
				//==========
				// 命令コード格納
				//==========
				scriptCode = code;



				//==========
				// シナリオスクリプトパラメータリストを生成
				//==========
				if(paramStr != string.Empty){
					// An entry without a parameter string leaves paramList null, which works only
					// for codes whose handler reads no parameters.
					paramList = new System.Collections.Generic.List<object>();

					// 各パラメータを","で分解
					string[] paramArray = paramStr.Split(new string[]{","}, System.StringSplitOptions.None);

					// The field count drives the loop, not the type row. More fields than the row
					// has types throws IndexOutOfRangeException. Fewer fields leave paramList
					// short, so a handler's read at a missing index throws later; code 1 relies on
					// this to make its last three fields optional.
					for(int paramCnt = 0, paramNum = paramArray.Length; paramCnt < paramNum; paramCnt++){
						object obj = null;
						if(paramTypeArray[paramCnt] == typeof(int)){
							// int.Parse and float.Parse throw FormatException on a field that is
							// not a number of the expected type. float.Parse follows the current
							// culture's decimal separator.
							obj = int.Parse(paramArray[paramCnt]);

						} else if(paramTypeArray[paramCnt] == typeof(float)){
							obj = float.Parse(paramArray[paramCnt]);

						} else if(paramTypeArray[paramCnt] == typeof(string)){
							obj = paramArray[paramCnt];

						}

						// A type other than int, float or string would add null here; the table
						// holds only these three.
						paramList.Add(obj);
					}

				}

			}



			// 指定したシーンにパースデータを反映
			public void ExeAdvScript(Allavo.Scene.AdvScene advScene){
				//==========
				// selectによる分岐によって実行しない場合
				//==========
				if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.SelectBranchNoMatchMode) && scriptCode != 32){
					// Inside a non-matching select branch every line is skipped except code 32,
					// which ends the branch. A nested code 31 is skipped as well, so it cannot
					// switch the branch back on.
					return;
				}



				//==========
				// 命令コード別処理
				//==========
				switch(scriptCode){
					//==========
					// テキスト
					//==========
					case 1:
						// The first text line of a run counts 1 and is shown. The second counts 2,
						// sets ScriptLoadStop and is not shown here, which leaves it for the next
						// run.
						if(AdvScriptState.AddStopCnt()){
							break;
						}

						ExeAdvScript_AddText(advScene);
						break;




					//==========
					// ウエイト
					//==========
					case 2:
						ExeAdvScript_Wait(advScene);
						break;



					//==========
					// 背景
					//==========
					case 3:
						ExeAdvScript_DisplayBg(advScene);
						break;



					//==========
					// 登場
					//==========
					case 4:
						ExeAdvScript_DisplayChara(advScene);
						break;



					//==========
					// 退場
					//==========
					case 5:
						ExeAdvScript_HideChara(advScene);
						break;



					//==========
					// 優先度
					//==========
					case 6:
						ExeAdvScript_ChangePriority(advScene);
						break;



					//==========
					// 表情
					//==========
					case 7:
						ExeAdvScript_ChangeFace(advScene);
						break;



					//==========
					// 感情
					//==========
					case 8:
						ExeAdvScript_PlayEmotion(advScene);
						break;



					//==========
					// 感情を停止
					//==========
					case 9:
						ExeAdvScript_StopEmotion(advScene);
						break;





					//==========
					// 移動
					//==========
					case 10:
						ExeAdvScript_MoveChara(advScene);
						break;



					//==========
					// 移動・速度制御
					//==========
					case 11:
						ExeAdvScript_MoveCharaSpeed(advScene);
						break;



					//==========
					// シェイク表示
					//==========
					case 12:
						ExeAdvScript_ShakeChara(advScene);
						break;



					//==========
					// シェイク停止
					//==========
					case 13:
						ExeAdvScript_ShakeEndChara(advScene);
						break;



					//==========
					// シーン振動
					//==========
					case 14:
						ExeAdvScript_ShakeScreen(advScene);
						break;



					//==========
					// シーン振動停止
					//==========
					case 15:
						ExeAdvScript_ShakeEndScreen(advScene);
						break;



					//==========
					// 演出
					//==========
					case 16:
						ExeAdvScript_Effect(advScene);
						break;



					//==========
					// 演出終了
					//==========
					case 17:
						ExeAdvScript_EffectEnd(advScene);
						break;



					//==========
					// フェードイン
					//==========
					case 18:
						ExeAdvScript_FadeInScreen(advScene);
						break;



					//==========
					// フェードアウト
					//==========
					case 19:
						ExeAdvScript_FadeOutScreen(advScene);
						break;



					//==========
					// フラッシュ
					//==========
					case 20:
						ExeAdvScript_FlashScreen(advScene);
						break;



					//==========
					// ボイス再生
					//==========
					case 21:
						// Voice play and voice stop are skipped entirely in skip mode, while SE
						// and BGM codes still run.
						if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.SkipMode)){
							break;
						}

						ExeAdvScript_PlayVoice(advScene);
						break;



					//==========
					// ボイス停止
					//==========
					case 22:
						if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.SkipMode)){
							break;
						}

						ExeAdvScript_StopVoice(advScene);
						break;




					//==========
					// SE再生
					//==========
					case 23:
						ExeAdvScript_PlaySE(advScene);
						break;



					//==========
					// SE停止
					//==========
					case 24:
						ExeAdvScript_StopSE(advScene);
						break;




					//==========
					// BGM再生
					//==========
					case 25:
						ExeAdvScript_PlayBGM(advScene);
						break;



					//==========
					// BGM停止
					//==========
					case 26:
						ExeAdvScript_StopBGM(advScene);
						break;



					//==========
					// 一枚絵（ＣＧ）
					//==========
					case 27:
						ExeAdvScript_DisplayCG(advScene);
						break;



					//==========
					// 一枚絵（ＣＧ）表示カラー
					//==========
					case 28:
						ExeAdvScript_SetColorCG(advScene);
						break;



					//==========
					// 一枚絵（ＣＧ）非表示
					//==========
					case 29:
						ExeAdvScript_HideCG(advScene);
						break;



					//==========
					// 選択肢表示（停止）
					//==========
					case 30:
						// A select that follows a text line in the same run is not opened here;
						// the run stops and the next run opens it. Otherwise the menu opens and
						// StopForce ends the run directly after it, whatever the count was.
						if(AdvScriptState.AddStopCnt()){
							break;
						}

						ExeAdvScript_Select(advScene);

						if(AdvScriptState.StopForce()){
							break;
						}
						break;



					//==========
					// スクリプト分岐開始
					//==========
					case 31:
						ExeAdvScript_If(advScene);
						break;




					//==========
					// スクリプト分岐終了
					//==========
					case 32:
						ExeAdvScript_EndIf(advScene);
						break;





					//==========
					// ジャンプ
					//==========
					case 33:
						ExeAdvScript_Jump(advScene);
						break;





					//==========
					// ウィンドウ表示
					//==========
					case 34:
						ExeAdvScript_WindowOn(advScene);
						break;



					//==========
					// ウィンドウ非表示
					//==========
					case 35:
						ExeAdvScript_WindowOff(advScene);
						break;



					//==========
					// オート
					//==========
					case 36:
						ExeAdvScript_Auto(advScene);
						break;



					//==========
					// オート停止
					//==========
					case 37:
						ExeAdvScript_AutoEnd(advScene);
						break;



					//==========
					// タッチ無効
					//==========
					case 38:
						ExeAdvScript_TouchInvalid(advScene);
						break;



					//==========
					// 瞬き
					//==========
					case 39:
						ExeAdvScript_Blink(advScene);
						break;



					//==========
					// セピア
					//==========
					case 40:
						ExeAdvScript_Sepia(advScene);
						break;


					//==========
					// セピア解除
					//==========
					case 41:
						ExeAdvScript_SepiaEnd(advScene);
						break;

				}
			}






			//==========
			// シナリオスクリプト命令群
			//==========
			//---------- テキスト ----------
			public void ExeAdvScript_AddText(Allavo.Scene.AdvScene advScene){
				// Each cast must match the type at the same position in row 0 of paramTypeArray,
				// since the boxed value was built from that row. Unboxing to any other type throws
				// InvalidCastException.
				int		textNo = (int)paramList[0];
				string	textName = (string)paramList[1];
				string	textBody = (string)paramList[2];
				int		windowType = (int)paramList[3];
				int		textType = (int)paramList[4];
				int		hideFlg = (int)paramList[5];
				float	textSpeed = (float)paramList[6];

				float	vibValueX = 0f;
				float	vibValueY = 0f;
				float	vibTime = 0f;
				// The three vibration values are read only when the line has more than seven
				// fields and stay 0 otherwise. A line with eight or nine fields throws on the
				// missing index.
				if (paramList.Count > 7){
					vibValueX = (float)paramList[7];
					vibValueY = (float)paramList[8];
					vibTime = (float)paramList[9];
				}


				//==========
				// ウィンドウタイプが0なら有効なように書き換えます
				//==========
				if(windowType == 0){
					// Window type 0 is treated as 1, so it picks the first window sprite and the
					// first pair of kuchibasi sprites.
					windowType = 1;
				}



				//==========
				// 特殊テキストを置き換え
				//==========
				textBody = ReplaceTextTag(textBody);




				UnityEngine.Sprite bodySprite = null;
				UnityEngine.Sprite sanjikaku1Sprite = null;
				UnityEngine.Sprite sanjikaku2Sprite = null;

				// window01.pngなどのスプライト名
				string spriteName = "window" + Amazing.StringUtility.fillZero(windowType, 2);

				// Dictionary indexing throws KeyNotFoundException when the scene has no sprite
				// under the built name. The same holds for every sprite lookup below.
				bodySprite = advScene.uiSpriteDic[spriteName];

				// Only window types 3 and below get the two kuchibasi sprites; higher types pass
				// null for both. For type 2 the numbers are (2-1)*2+1 = 3 and (2-1)*2+2 = 4, so
				// each type gets its own consecutive pair.
				if(windowType <= 3){
					// kuchibasi01.pngなどのスプライト名
					string sanjikaku1SpriteName = "kuchibasi" + Amazing.StringUtility.fillZero((windowType - 1) * 2 + 1, 2);
					sanjikaku1Sprite = advScene.uiSpriteDic[sanjikaku1SpriteName];

					// kuchibasi02.pngなどのスプライト名
					string sanjikaku2SpriteName = "kuchibasi" + Amazing.StringUtility.fillZero((windowType - 1) * 2 + 2, 2);
					sanjikaku2Sprite = advScene.uiSpriteDic[sanjikaku2SpriteName];
				}




				advScene.windowGroupController.ScriptAddText(textNo, textName, textBody, bodySprite, sanjikaku1Sprite, sanjikaku2Sprite, textType, hideFlg, textSpeed, vibValueX, vibValueY, vibTime);


			}


			//---------- ウエイト ----------
			public void ExeAdvScript_Wait(Allavo.Scene.AdvScene advScene){
				int waitFrame = (int)paramList[0];

				// The frame count only takes effect after the manager has moved past this line and
				// sees wait > 0; a value of 0 or less means no pause.
				AdvScriptState.SetWait(waitFrame);
			}







			//---------- 背景 ----------
			public void ExeAdvScript_DisplayBg(Allavo.Scene.AdvScene advScene){
				int bgNo = (int)paramList[0];

				// bg_00123
				// 左を0で5桁に0埋め
				// bgNo.ToString("D5")でも置き換え可能
				string spriteName = "bg_" + Amazing.StringUtility.fillZero(bgNo, 5);

				UnityEngine.Sprite bgSprite = advScene.bgSpriteDic[spriteName];

				advScene.bgGroupController.ScriptDisplayBg(bgSprite);

			}


			//---------- 登場 ----------
			public void ExeAdvScript_DisplayChara(Allavo.Scene.AdvScene advScene){
				int charaID = (int)paramList[0];
				int charaNo = (int)paramList[1];
				int dressNo = (int)paramList[2];
				float posX = (float)paramList[3];
				float posY = (float)paramList[4];
				int priority = (int)paramList[5];
				int delayTime = (int)paramList[6];

				// 00012/01_01_base
				// 全体の桁（5桁）に0埋め
				string spriteName =  Amazing.StringUtility.fillZero(charaID, 5) + "/" + Amazing.StringUtility.fillZero(charaNo, 2) + "_" + Amazing.StringUtility.fillZero(dressNo, 2) + "_base";

				// The id, number and dress used in the sprite name are also the values that later
				// codes such as 5, 7, 9 and 10 pass to address the character.
				UnityEngine.Sprite displaySprite = advScene.charaSpriteDic[spriteName];

				advScene.charaGroupController.ScriptDisplayChara(displaySprite, charaID, charaNo, dressNo, posX, posY, priority, delayTime);

			}


			//---------- 退場 ----------
			public void ExeAdvScript_HideChara(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				int no = (int)paramList[1];
				int dress = (int)paramList[2];
				int delayFrame = (int)paramList[3];

				advScene.charaGroupController.ScriptHideChara(id, no, dress, delayFrame);
			}



			//---------- 優先度 ----------
			public void ExeAdvScript_ChangePriority(Allavo.Scene.AdvScene advScene){
				int priority = (int)paramList[0];
				int delayFrame = (int)paramList[1];

				advScene.charaGroupController.ScriptChangePriority(priority, delayFrame);
			}



			//---------- 表情 ----------
			public void ExeAdvScript_ChangeFace(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				int no = (int)paramList[1];
				int dress = (int)paramList[2];
				int face = (int)paramList[3];
				float posX = (float)paramList[4];
				float posY = (float)paramList[5];

				// 00012/01_01_face_001
				// 全体の桁（5桁）に0埋め
				string spriteName =  Amazing.StringUtility.fillZero(id, 5) + "/" + Amazing.StringUtility.fillZero(no, 2) + "_" + Amazing.StringUtility.fillZero(dress, 2) + "_face_" + Amazing.StringUtility.fillZero(face, 3);

				UnityEngine.Sprite displaySprite = advScene.charaSpriteDic[spriteName];

				advScene.charaGroupController.ScriptChangeFace(displaySprite, id, no, dress, face, posX, posY);
			}



			//---------- 感情 ----------
			public void ExeAdvScript_PlayEmotion(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				int no = (int)paramList[1];
				int dress = (int)paramList[2];
				float posTargetX = (float)paramList[3];
				float posTargetY = (float)paramList[4];
				int delayTime = (int)paramList[5];
				int easingNo = (int)paramList[6];

				advScene.charaGroupController.ScriptPlayEmotion(id, no, dress, posTargetX, posTargetY, delayTime, easingNo);

			}



			//---------- 感情 ----------
			public void ExeAdvScript_StopEmotion(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				int no = (int)paramList[1];
				int dress = (int)paramList[2];
				int delayTime = (int)paramList[3];

				advScene.charaGroupController.ScriptStopEmotion(id, no, dress, delayTime);

			}




			//---------- 移動 ----------
			public void ExeAdvScript_MoveChara(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				int no = (int)paramList[1];
				int dress = (int)paramList[2];
				float posTargetX = (float)paramList[3];
				float posTargetY = (float)paramList[4];
				int delayTime = (int)paramList[5];

				advScene.charaGroupController.ScriptMoveChara(id, no, dress, posTargetX, posTargetY, delayTime);

			}



			//---------- 移動・速度制御 ----------
			public void ExeAdvScript_MoveCharaSpeed(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				int no = (int)paramList[1];
				int dress = (int)paramList[2];
				float posX = (float)paramList[3];
				float posY = (float)paramList[4];
				float posTargetX = (float)paramList[5];
				float posTargetY = (float)paramList[6];
				int delayTime = (int)paramList[7];

				advScene.charaGroupController.ScriptMoveCharaSpeed(id, no, dress, posX, posY, posTargetX, posTargetY, delayTime);

			}



			//---------- シェイク（表示） ----------
			public void ExeAdvScript_ShakeChara(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				int no = (int)paramList[1];
				int dress = (int)paramList[2];
				float seconds = (float)paramList[3];
				float intensity = (float)paramList[4];
				int delayTime = (int)paramList[5];

				advScene.charaGroupController.ScriptShakeChara(id, no, dress, seconds, intensity, delayTime);

			}

			//-------------------- シェイク（非表示） ----------
			public void ExeAdvScript_ShakeEndChara(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				int no = (int)paramList[1];
				int dress = (int)paramList[2];
				int delayTime = (int)paramList[3];

				advScene.charaGroupController.ScriptShakeEndChara(id, no, dress, delayTime);

			}



			//---------- シーン振動（表示） ----------
			public void ExeAdvScript_ShakeScreen(Allavo.Scene.AdvScene advScene){
				float seconds = (float)paramList[0];
				float intensity = (float)paramList[1];
				int target = (int)paramList[2];
				int delayTime = (int)paramList[3];

				bool flgWindow = true;
				bool flgBg = true;
				// target 1 shakes only the background, target 2 only the window group, and any
				// other value shakes both.
				if(target == 1){
					flgWindow = false;
				} else if(target == 2){
					flgBg = false;
				}

				if(flgWindow){
					advScene.windowGroupController.ScriptShakeScreen(seconds, intensity, delayTime);
				}

				if(flgBg){
					advScene.bgGroupController.ScriptShakeScreen(seconds, intensity, delayTime);
				}


			}


			//---------- シーン振動（非表示） ----------
			public void ExeAdvScript_ShakeEndScreen(Allavo.Scene.AdvScene advScene){
				int delayFrame = (int)paramList[0];

				// Stopping always goes to both groups, whatever target the start used.
				advScene.windowGroupController.ScriptShakeEndScreen(delayFrame);
				advScene.bgGroupController.ScriptShakeEndScreen(delayFrame);
			}



			//---------- 汎用演出 ----------
			public void ExeAdvScript_Effect(Allavo.Scene.AdvScene advScene){
				int effectType = (int)paramList[0];
				float volume = (float)paramList[1];
				float delayTimeSE = (float)paramList[2];

				advScene.effectGroupController.ScriptEffect(effectType, volume, delayTimeSE);
			}


			//---------- 汎用演出終了 ----------
			public void ExeAdvScript_EffectEnd(Allavo.Scene.AdvScene advScene){
				int effectType = (int)paramList[0];

				advScene.effectGroupController.ScriptEffectEnd(effectType);
			}



			//---------- フェードイン ----------
			public void ExeAdvScript_FadeInScreen(Allavo.Scene.AdvScene advScene){
				float r = (float)paramList[0];
				float g = (float)paramList[1];
				float b = (float)paramList[2];
				float a = (float)paramList[3];
				int delayFrame = (int)paramList[4];

				advScene.fadeGroupController.ScriptFadeInScreen(r, g, b, a, delayFrame);
			}


			//---------- フェードアウト ----------
			public void ExeAdvScript_FadeOutScreen(Allavo.Scene.AdvScene advScene){
				int delayFrame = (int)paramList[0];

				advScene.fadeGroupController.ScriptFadeOutScreen(delayFrame);
			}



			//---------- フラッシュ ----------
			public void ExeAdvScript_FlashScreen(Allavo.Scene.AdvScene advScene){
				float r = (float)paramList[0];
				float g = (float)paramList[1];
				float b = (float)paramList[2];
				float a = (float)paramList[3];
				int delayFrame = (int)paramList[4];

				advScene.flashGroupController.ScriptFlashScreen(r, g, b, a, delayFrame);
			}





			//---------- ボイス再生 ----------
			public void ExeAdvScript_PlayVoice(Allavo.Scene.AdvScene advScene){
				//==========
				// プレイ中のIDがあったら停止
				//==========
				if(_playVoiceId != -1){
					// _playVoiceId belongs to this parse entry, not to the scene, so only a voice
					// this same entry started before is stopped first.
					advScene.audioManager.StopVOICE(_playVoiceId);
				}


				//==========
				// プレイ中のIDを格納
				//==========
				_playVoiceId = (int)paramList[0];

				advScene.audioManager.PlayVOICE(_playVoiceId);

			}



			//---------- ボイス停止 ----------
			public void ExeAdvScript_StopVoice(Allavo.Scene.AdvScene advScene){
				int stopId = (int)paramList[0];

				advScene.audioManager.StopVOICE(stopId);

			}



			//---------- SE再生 ----------
			public void ExeAdvScript_PlaySE(Allavo.Scene.AdvScene advScene){
				//==========
				// プレイ中のIDを格納
				//==========
				_playSeId = (int)paramList[0];


				advScene.audioManager.PlaySE(_playSeId);

			}



			//---------- SE停止 ----------
			public void ExeAdvScript_StopSE(Allavo.Scene.AdvScene advScene){
				int stopId = (int)paramList[0];

				advScene.audioManager.StopSE(stopId);

			}




			//---------- BGM再生 ----------
			public void ExeAdvScript_PlayBGM(Allavo.Scene.AdvScene advScene){
				//==========
				// プレイ中のIDを格納
				//==========
				_playBgmId = (int)paramList[0];


				advScene.audioManager.PlayBGM(_playBgmId);

			}



			//---------- BGM停止 ----------
			public void ExeAdvScript_StopBGM(Allavo.Scene.AdvScene advScene){
				int stopId = (int)paramList[0];

				advScene.audioManager.StopBGM(stopId);

			}





			//---------- 一枚絵（ＣＧ）表示 ----------
			public void ExeAdvScript_DisplayCG(Allavo.Scene.AdvScene advScene){
				int tipsNo1 = (int)paramList[0];
				int tipsNo2 = (int)paramList[1];
				int tipsNo3 = (int)paramList[2];
				int scriptNo = (int)paramList[3];

				// cg_00_00_00_00
				// 各桁毎に0埋め
				string spriteName =  "cg_" + Amazing.StringUtility.fillZero(tipsNo1, 2) + "_" + Amazing.StringUtility.fillZero(tipsNo2, 2) + "_" + Amazing.StringUtility.fillZero(tipsNo3, 2)  + "_" + Amazing.StringUtility.fillZero(scriptNo, 2);

				// CG sprites are looked up in bgSpriteDic, the same dictionary the background code
				// uses.
				UnityEngine.Sprite displaySprite = advScene.bgSpriteDic[spriteName];

				advScene.cgGroupController.ScriptDisplayCG(displaySprite);

			}


			//---------- 一枚絵（ＣＧ）表示カラー ----------
			public void ExeAdvScript_SetColorCG(Allavo.Scene.AdvScene advScene){
				float r = (float)paramList[0];
				float g = (float)paramList[1];
				float b = (float)paramList[2];

				advScene.cgGroupController.ScriptSetColorCG(r, g, b);
			}


			//---------- 一枚絵（ＣＧ）非表示 ----------
			public void ExeAdvScript_HideCG(Allavo.Scene.AdvScene advScene){
				advScene.cgGroupController.ScriptHideCG();

			}





			//---------- 選択肢表示（停止） ----------
			public void ExeAdvScript_Select(Allavo.Scene.AdvScene advScene){
				int selecNum = (int)paramList[0];
				string text01 = (string)paramList[1];
				string text02 = string.Empty;
				string text03 = string.Empty;


				text01 = ReplaceTextTag(text01);


				// selecNum decides how many texts are read: 1 reads only the first, 2 also the
				// second, and 3 or more the third as well. Texts that are not read stay empty, and
				// the line must carry at least as many text fields as it asks for.
				if(selecNum > 1){
					text02 = (string)paramList[2];
					text02 = ReplaceTextTag(text02);
				}

				if(selecNum > 2){
					text03 = (string)paramList[3];
					text03 = ReplaceTextTag(text03);
				}


				//==========
				// 選択肢待ち中フラグを立てる
				//==========
				AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.SelectMode);


				//==========
				// スキップフラグを下す
				//==========
				AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.SkipMode);



				// Raising SelectMode makes the controller's ExeAdvScript return without advancing
				// until a choice is made. Clearing SkipMode ends a skip loop at this menu.
				advScene.selectGroupController.ScriptSelect(selecNum, text01, text02, text03,
					// 選択ボタンを押したときの処理
					new UnityEngine.Events.UnityAction(() => {
						// 次にスクリプトがあれば実行
						advScene.ExeAdvScript();

						// 次のタッチ終了を無視する（AdvScene.Update がそのタッチ終了で有効に戻す）
						advScene.isTouchEnabled = false;
					})
				);
			}



			//---------- スクリプト分岐開始 ----------
			public void ExeAdvScript_If(Allavo.Scene.AdvScene advScene){
				//==========
				// selectの分岐枠内の場合
				//==========
				if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.SelectBranchMode)){
					// 分岐番号
					int branchNo = (int)paramList[0];

					// Example: with SelectNo 2, a line "31 2" sets match mode and clears no-match,
					// while "31 1" sets no-match so every following line up to the next code 32 is
					// skipped. Outside SelectBranchMode this line does nothing.
					if(branchNo == advScene.selectGroupController.SelectNo){
						AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.SelectBranchMatchMode);
						AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.SelectBranchNoMatchMode);
					} else {
						AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.SelectBranchNoMatchMode);
					}
				}
			}


			//---------- スクリプト分岐終了 ----------
			public void ExeAdvScript_EndIf(Allavo.Scene.AdvScene advScene){
				// Both branch flags are cleared, so lines after code 32 run normally whichever
				// branch was taken; SelectBranchMode itself is left as it was.
				AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.SelectBranchMatchMode);
				AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.SelectBranchNoMatchMode);
			}






			//---------- ジャンプ ----------
			public void ExeAdvScript_Jump(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				float jumpPower = (float)paramList[1];


				advScene.charaGroupController.ScriptJump(id, jumpPower);


			}



			//---------- ウィンドウ表示 ----------
			public void ExeAdvScript_WindowOn(Allavo.Scene.AdvScene advScene){
				//==========
				// ウィンドウ非表示中フラグを下す
				//==========
				AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.WindowHide);



				// The WindowHide flag, the text window and the select group are switched together,
				// and the select group gets the same call as the window group.
				advScene.windowGroupController.ScriptWindowOn();
				advScene.selectGroupController.ScriptWindowOn();
			}



			//---------- ウィンドウ非表示 ----------
			public void ExeAdvScript_WindowOff(Allavo.Scene.AdvScene advScene){
				//==========
				// ウィンドウ非表示中フラグを立てる
				//==========
				AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.WindowHide);



				advScene.windowGroupController.ScriptWindowOff();
				advScene.selectGroupController.ScriptWindowOff();
			}





			//---------- オート ----------
			public void ExeAdvScript_Auto(Allavo.Scene.AdvScene advScene){
				//==========
				// オート最初のフラグを立てる
				//==========
				AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.AutoMode);



				advScene.windowGroupController.ScriptAuto();
			}

			//---------- オート停止 ----------
			public void ExeAdvScript_AutoEnd(Allavo.Scene.AdvScene advScene){
				//==========
				// オート最初のフラグを下す
				//==========
				AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.AutoMode);



				// AutoNext is cleared as well as AutoMode, after the window group has been told to
				// end auto.
				advScene.windowGroupController.ScriptAutoEnd();


				//==========
				// オート中フラグを下す
				//==========
				AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.AutoNext);
			}





			//---------- タッチ無効 ----------
			public void ExeAdvScript_TouchInvalid(Allavo.Scene.AdvScene advScene){
				//==========
				// タッチ無効フラグが立っていたら下す、立っていなければ立てる
				//==========
				if(AdvScriptState.IsStateFlg(AdvScriptState.StateFlg.TouchInvalid)){
					// Each code-38 line or forced 38 flips TouchInvalid, so two in a row leave it
					// as it was.
					AdvScriptState.SubStateFlg(AdvScriptState.StateFlg.TouchInvalid);
				} else {
					AdvScriptState.AddStateFlg(AdvScriptState.StateFlg.TouchInvalid);
				}
			}




			//---------- 瞬き ----------
			public void ExeAdvScript_Blink(Allavo.Scene.AdvScene advScene){
				int id = (int)paramList[0];
				int no = (int)paramList[1];
				int dress = (int)paramList[2];
				int face = (int)paramList[3];
				int delayFrame = (int)paramList[4];

				// face_001の数値を3加算
				int blinkFace = face + 3;


				// 00012/01_01_face_001
				// 全体の桁（5桁）に0埋め
				string spriteName1 =  Amazing.StringUtility.fillZero(id, 5) + "/" + Amazing.StringUtility.fillZero(no, 2) + "_" + Amazing.StringUtility.fillZero(dress, 2) + "_face_" + Amazing.StringUtility.fillZero(face, 3);
				// The second sprite uses the face number plus 3, so face 1 uses face sprites 1 and
				// 4; both must exist in charaSpriteDic.
				string spriteName2 =  Amazing.StringUtility.fillZero(id, 5) + "/" + Amazing.StringUtility.fillZero(no, 2) + "_" + Amazing.StringUtility.fillZero(dress, 2) + "_face_" + Amazing.StringUtility.fillZero(blinkFace, 3);

				UnityEngine.Sprite displaySprite1 = advScene.charaSpriteDic[spriteName1];
				UnityEngine.Sprite displaySprite2 = advScene.charaSpriteDic[spriteName2];

				advScene.charaGroupController.ScriptBlink(displaySprite1, displaySprite2, id, no, dress, face, delayFrame);

			}






			//---------- セピア ----------
			public void ExeAdvScript_Sepia(Allavo.Scene.AdvScene advScene){
				advScene.bgGroupController.ScriptSepia();
			}


			//---------- セピア解除 ----------
			public void ExeAdvScript_SepiaEnd(Allavo.Scene.AdvScene advScene){
				advScene.bgGroupController.ScriptSepiaEnd();
			}






			// 特殊文字を置き換え
			private string ReplaceTextTag(string text){
				// Only text holding $NAME$ is changed. The marker becomes the user's name, and
				// then each listed rich-text tag is rewritten to upper case from any spelling, so
				// <Color= and <color= both become <COLOR=. Text without the marker is returned as
				// is, tags included.
				if(text.Contains("$NAME$")){
					// 名前に置き換え
					text = text.Replace("$NAME$", GlobalData.Instance.User.Name);

					// 間違って大文字で記述して置き換えられた場合はもう一度置き換え
					text = System.Text.RegularExpressions.Regex.Replace(text, "<b=", "<B=", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					text = System.Text.RegularExpressions.Regex.Replace(text, "<i=", "<I=", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					text = System.Text.RegularExpressions.Regex.Replace(text, "<size=", "<SIZE=", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					text = System.Text.RegularExpressions.Regex.Replace(text, "<color=", "<COLOR=", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					text = System.Text.RegularExpressions.Regex.Replace(text, "</b>", "</B>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					text = System.Text.RegularExpressions.Regex.Replace(text, "</i>", "</I>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					text = System.Text.RegularExpressions.Regex.Replace(text, "</size>", "</SIZE>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
					text = System.Text.RegularExpressions.Regex.Replace(text, "</color>", "</COLOR>", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				}

				return text;
			}







		} // end of AdvScriptParseData




		// スクリプトの状態を格納
		public static class AdvScriptState {
			/// <summary>
			/// Each member is one bit from 1 up to 32768, so StateFlg values built from them never
			/// overlap and can be combined with | and removed with &amp; ~.
			/// </summary>
			public enum Bits : int {
				b0000000000000001 = 1,
				b0000000000000010 = 2,
				b0000000000000100 = 4,
				b0000000000001000 = 8,
				b0000000000010000 = 16,
				b0000000000100000 = 32,
				b0000000001000000 = 64,
				b0000000010000000 = 128,
				b0000000100000000 = 256,
				b0000001000000000 = 512,
				b0000010000000000 = 1024,
				b0000100000000000 = 2048,
				b0001000000000000 = 4096,
				b0010000000000000 = 8192,
				b0100000000000000 = 16384,
				b1000000000000000 = 32768,
			};


			/// <summary>
			/// Each flag is a distinct bit and None is 0. All flags live in one static field shared
			/// by every controller and parse entry.
			/// </summary>
			public enum StateFlg {
				None					= 0,		// スクリプト実行にたいするのステート
				ScriptSkip				= (int)Bits.b0000000000000001,

				TextPut					= (int)Bits.b0000000000000010,
				TextPutSkip				= (int)Bits.b0000000000000100,
				CharaFade				= (int)Bits.b0000000000001000,
				CharaMove				= (int)Bits.b0000000000010000,

				ScriptLoadStart			= (int)Bits.b0000000000100000,
				ScriptLoadStop			= (int)Bits.b0000000001000000,

				SelectMode				= (int)Bits.b0000000010000000,
				SelectBranchMode		= (int)Bits.b0000000100000000,
				SelectBranchMatchMode	= (int)Bits.b0000001000000000,
				SelectBranchNoMatchMode	= (int)Bits.b0000010000000000,

				WindowHide				= (int)Bits.b0000100000000000,

				AutoMode				= (int)Bits.b0001000000000000,
				AutoNext				= (int)Bits.b0010000000000000,
				TouchInvalid			= (int)Bits.b0100000000000000,
				
				SkipMode				= (int)Bits.b1000000000000000,
			};


			//==========
			// フラグステート
			//==========
			private static StateFlg _state = StateFlg.None;
			public static StateFlg state {
				get {
					return _state;
				}
			}



			//==========
			// スクリプト実行停止
			//==========
			private static int _stopScriptCnt = 0;
			/// <summary>
			/// The stop is read from the flag, not from _stopScriptCnt; the count only decides when
			/// the flag gets set.
			/// </summary>
			public static bool isScriptLoadStop {
				get {
					return IsStateFlg(StateFlg.ScriptLoadStop);
				}
			}



			//==========
			// シナリオーウエイト
			//==========
			private static int _wait = 0;
			public static int wait {
				get {
					return _wait;
				}
			}




			//==========
			// 初期化
			//==========
			public static void Init(){
				//==========
				// ステート初期化
				//==========
				_state = StateFlg.None;

				//==========
				// シナリオーストップ制御
				//==========
				_stopScriptCnt = 0;

				//==========
				// シナリオー用カウントを初期化
				//==========
				_wait = 0;

			}



			//==========
			// 再開
			//==========
			public static void Reset(){
				//==========
				// シナリオーストップ制御
				//==========
				_stopScriptCnt = 0;

				//==========
				// シナリオー用カウントを初期化
				//==========
				_wait = 0;

				//==========
				// スクリプト実行停止フラグ下す
				//==========
				SubStateFlg(StateFlg.ScriptLoadStop);

			}



			//==========
			// スクリプト実行停止制御
			//==========
			public static bool AddStopCnt(){
				// Counts text and select lines within a run. It returns false for the first one
				// unless ScriptLoadStop is already set, and true from the second on. Reset puts
				// the count back to 0 at the start of every manager run.
				_stopScriptCnt++;

				// スクリプト実行停止フラグ立てる
				if(_stopScriptCnt >= 2){
					AddStateFlg(StateFlg.ScriptLoadStop);
				}

				return isScriptLoadStop;
			}



			//==========
			// スクリプト実行停止制御（強制）
			//==========
			public static bool StopForce(){
				// Setting the count to 2 makes any further AddStopCnt in this run report a stop as
				// well; the return value is always true.
				_stopScriptCnt = 2;

				// スクリプト実行停止フラグ立てる
				AddStateFlg(StateFlg.ScriptLoadStop);

				return isScriptLoadStop;
			}




			//==========
			// シナリオー用カウント
			//==========
			public static void SetWait(int waitFrame){
				_wait = waitFrame;
			}







			//==========
			// スクリプトの状態に現在値を加算
			//==========
			public static void AddStateFlg(StateFlg addFlg){
				// Adding a flag that is already set changes nothing, and SubStateFlg likewise
				// leaves unset flags alone.
				_state |= addFlg;
			}



			//==========
			// スクリプトの状態から現在値を減算
			//==========
			public static void SubStateFlg(StateFlg subFlg){
				_state = (_state & ~subFlg);
			}

			//==========
			// 指定したスクリプトの状態中か？
			//==========
			public static bool IsStateFlg(StateFlg stateFlg){
				// True only when every bit of stateFlg is set, so a combined value needs all its
				// flags and None always returns true.
				if((_state & stateFlg) == stateFlg){
					return true;
				}

				return false;
			}


		} // end of AdvScriptState
	}
}
