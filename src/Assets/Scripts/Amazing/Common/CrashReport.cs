/*
 * Sends at most one crash report per process to a web API. A report is triggered either by Unity
 * logging an exception or by an unhandled AppDomain exception. Init must run first to attach both
 * handlers. Each path passes a message and stack trace to ReportLocalError, which builds the
 * request and sends it with an empty callback.
 */
using System;
using UnityEngine;
using Amazing.Unity;

using Allavo;
using Allavo.Core;

using Allavo.Infrastructure.WebAPI.CrashReport;

namespace Amazing
{
    public class CrashReport
    {
        public CrashReport()
        {
        }

        public static void Init()
        {
            Application.logMessageReceived += HandleLog;
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(MyHandler);
        }

        private static void HandleLog(string condition, string stackTrace, LogType logType)
        {
            // Only exception entries are reported, and errors, warnings and asserts logged through
            // Unity are ignored.
            if (logType == LogType.Exception)
            {
                ReportLocalError(condition, stackTrace);
            }
        }
        
        private static void MyHandler(System.Object sender, UnhandledExceptionEventArgs args)
        { 
            Exception ex = (Exception)args.ExceptionObject;
            // The message is prefixed with the exception's full type name and a colon, e.g.
            // "System.NullReferenceException:" followed by the message.
            ReportLocalError(ex.GetType().ToString() + ":" + ex.Message, ex.StackTrace);

        }

        private static bool _isSend = false;
        private static void ReportLocalError(string exception, string stackTrace)
        {
            // The flag is set before the request is built, so an exception thrown while reporting
            // cannot trigger a second report through the log handler.
            if (_isSend) { return; }
            _isSend = true;

            CrashReportRegistAPIRequest request = new CrashReportRegistAPIRequest();
            request.application_ver = ApplicationConfig.GetApplicationVersion();
            request.platform = GetPlatform();
            request.happened_at = TimeUtil.GetNowUnixTime();
            request.exception = InitSendString(exception);
            request.stackTrace = InitSendString(stackTrace);
            request.scene_name = SingletonMonoBehaviour<AllavoSceneManager>.Instance.GetSceneName();

            CrashReportRegistAPI api = new CrashReportRegistAPI();
            api.Request(request, CallbackCrashReportRegistAPI);            
        }

        private static void CallbackCrashReportRegistAPI(CrashReportRegistAPIResponse response)
        {
        }

        private static string InitSendString(string sendStr)
        {
            // Backslashes are doubled, then each line-break character becomes "#", so "x\r\ny"
            // becomes "x##y".
            string rs = sendStr.Replace("\\", "\\\\");
            rs = rs.Replace("\n", "#");
            rs = rs.Replace("\r", "#");

            return rs;
        }


        private static string GetPlatform()
        {
            return "android";
        }
    }
}
