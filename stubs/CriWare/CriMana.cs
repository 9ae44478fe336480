// Stand-in for CRI Sofdec (CriMana.Player, CriManaMovieMaterial, CriManaMovieControllerForUI): keeps the movie state, shows no picture.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace CriMana
{
	public class Player : IDisposable
	{
		public enum Status { Stop, Dechead, WaitPrep, Prep, Ready, Playing, PlayEnd, Error }

		public Status status { get; private set; }
		public string moviePath { get; private set; }

		public bool SetFile(CriFsBinder binder, string moviePath)
		{
			this.moviePath = moviePath;
			return true;
		}

		public void CreateRendererResource(int width, int height, bool alpha) { }
		public void DisposeRendererResource() { }
		public void SetBufferingTime(float sec) { }

		// Ready when the movie file is there, Error otherwise
		public void Prepare()
		{
			bool exists = moviePath != null && File.Exists(moviePath.Replace('\\', '/'));
			status = exists ? Status.Ready : Status.Error;
		}

		// A movie plays until it is stopped.
		public void Start()
		{
			if (status == Status.Stop) Prepare();
			if (status == Status.Ready) status = Status.Playing;
		}

		public void Stop() { status = Status.Stop; }
		// decoding step: the stand-in has no frames to decode, so a playing movie ends at its first step
		public void Update() { if (status == Status.Playing) status = Status.PlayEnd; }
		public void Dispose() { Stop(); DisposeRendererResource(); }
	}
}

public class CriManaMovieMaterial : MonoBehaviour
{
	public string moviePath;
	public CriMana.Player player { get; } = new CriMana.Player();

	public void Play()
	{
		if (player.moviePath == null) player.SetFile(null, moviePath);
		player.Start();
	}

	public void Stop() { player.Stop(); }
}

public class CriManaMovieControllerForUI : CriManaMovieMaterial
{
	public Graphic target;
}
