// Stand-in for CRI ADX2 (CriAtomEx, CriAtomExAcb, CriAtomExPlayer, CriAtomExCategory): keeps what it is told, makes no sound.
using System;
using System.Collections.Generic;
using System.IO;

public static class CriAtomEx
{
	public enum ResumeMode { AllPlayback, PausedPlayback, PreparedPlayback }

	public static bool RegisterAcf(CriFsBinder binder, string acfPath)
	{
		return File.Exists(acfPath);
	}
}

public class CriAtomExAcb : IDisposable
{
	public bool IsDisposed { get; private set; }
	private HashSet<string> _cueIds;

	// null when the acb (or the given awb) file is not there; the placeholder acb lists its cue ids, one a line
	public static CriAtomExAcb LoadAcbFile(CriFsBinder binder, string acbPath, string awbPath)
	{
		if (!File.Exists(acbPath) || (awbPath != null && !File.Exists(awbPath))) return null;
		return new CriAtomExAcb { _cueIds = new HashSet<string>(File.ReadAllLines(acbPath)) };
	}

	public bool Exists(int cueId) { return !IsDisposed && _cueIds.Contains(cueId.ToString()); }

	public void Dispose() { IsDisposed = true; }
}

public struct CriAtomExPlayback
{
	public uint id;
	public CriAtomExPlayback(uint id) { this.id = id; }
}

public class CriAtomExPlayer : IDisposable
{
	public enum Status { Stop, Prep, Playing, PlayEnd, Error }

	private Status _status = Status.Stop;
	private bool _paused;
	private uint _playbackCount;

	public CriAtomExAcb Acb { get; private set; }
	public int CueId { get; private set; } = -1;

	public void SetCue(CriAtomExAcb acb, int id) { Acb = acb; CueId = id; }
	/// <summary>
	/// These setters ignore their arguments in this stub, while the real player keeps volume,
	/// pitch, start time and fade settings for its playbacks.
	/// </summary>
	public void SetVolume(float volume) { }
	public void SetPitch(float pitch) { }
	public void SetStartTime(long startTimeMs) { }
	public void AttachFader() { }
	public void SetFadeInTime(int ms) { }
	public void SetFadeOutTime(int ms) { }
	public void UpdateAll() { }

	// A cue plays until it is stopped.
	public CriAtomExPlayback Start()
	{
		_status = Acb != null && Acb.Exists(CueId) ? Status.Playing : Status.Error;
		_paused = false;
		UpdateAll();
		return new CriAtomExPlayback(++_playbackCount);
	}

	public void Stop() { _status = Status.Stop; _paused = false; }
	public void Pause() { if (_status == Status.Playing) _paused = true; }
	public void Resume(CriAtomEx.ResumeMode mode) { _paused = false; }
	public Status GetStatus() { return _status; }
	public void Dispose() { Stop(); }
}

public static class CriAtomExCategory
{
	private static readonly Dictionary<string, float> _volumes = new Dictionary<string, float>();

	public static void SetVolume(string name, float volume) { _volumes[name] = volume; }
	public static float GetVolume(string name) { float v; return _volumes.TryGetValue(name, out v) ? v : 1f; }
}
