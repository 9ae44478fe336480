// The start: Unity's part and no more. The game server's stand-in answers in place of the server;
// scene "Title" is loaded with its "BootLoader" object, and frames are stepped until the boot is done.
using System;
using Allavo.Core;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	const int FrameLimit = 20000;

	static int Main()
	{
		using (var server = new StubServer())
		{
			Environment.SetEnvironmentVariable("ALLAVO_DOMAIN_URL", server.DomainUrl);
			Console.WriteLine("game server stand-in: " + server.Url);
			Console.WriteLine("data: " + Application.persistentDataPath);
			// The URL the app was opened with (a serial code link), as the device's URL-scheme plugin holds it.
			AndroidJavaObject.launchURL = Environment.GetEnvironmentVariable("ALLAVO_URL_SCHEME");
			// The game's worker threads run in real time: a frame waits while a ThreadManager task waits to start or runs.
			FrameStepper.Working = () => ThreadManager.TaskWaitNum > 0 || ThreadManager.TaskNum > 0;

			SceneManager.LoadScene("Title");
			FrameStepper.Step();
			var bootLoader = new GameObject("BootLoader", typeof(BootLoader), typeof(AllocMem)).GetComponent<BootLoader>();
			bool ready = FrameStepper.RunUntil(bootLoader.IsReady, FrameLimit);

			Console.WriteLine(ready
				? string.Format("BootLoader ready after {0} frames in scene {1}", Time.frameCount, SceneManager.GetActiveScene().name)
				: string.Format("BootLoader not ready after {0} frames", FrameLimit));
			return ready ? 0 : 1;
		}
	}
}
