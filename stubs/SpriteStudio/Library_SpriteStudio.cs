// Stand-in for the SpriteStudio 5 player for Unity: Library_SpriteStudio (color operations, user data, callbacks, color-blend overwrite).
using UnityEngine;

namespace Library_SpriteStudio
{
	public enum KindColorOperation { NON, MIX }

	public delegate bool FunctionCallBackPlayEnd(Script_SpriteStudio_Root InstanceRoot, GameObject ObjectControl);

	public delegate void FunctionCallBackUserData(Script_SpriteStudio_Root InstanceRoot, string PartsName, int PartsID, int AnimationNo, int FrameNoDecode, int FrameNoKeyData, Data.AttributeUserData Data, bool FlagWayBack);

	public static class Data
	{
		public class AttributeUserData
		{
			public int NumberInt;
			public string Text;
		}
	}
}

namespace Library_SpriteStudio.Control
{
	// The color blended over the whole animation.
	public class ColorBlendOverwrite
	{
		public KindColorOperation Operation { get; private set; }
		public Color ColorOverall { get; private set; }

		public void SetOverall(KindColorOperation operation, ref Color color)
		{
			Operation = operation;
			ColorOverall = color;
		}
	}
}
