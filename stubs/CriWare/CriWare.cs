// Stand-in for CRIWARE Unity plugin: CriWare (common paths), CriFsBinder.
using UnityEngine;

public static class CriWare
{
	public static string streamingAssetsPath { get { return Application.streamingAssetsPath; } }
}

// File binder; the stand-in reads files by path only, so a binder is always passed as null.
public class CriFsBinder { }
