// Stand-in for the SpriteStudio 5 player for Unity: Script_SpriteStudio_Root, an animation root that keeps what it was told and draws nothing.
using UnityEngine;
using Library_SpriteStudio;
using Library_SpriteStudio.Control;

public class Script_SpriteStudio_Root : MonoBehaviour
{
	public enum PlayStyle { NO_CHANGE = -1 }

	// No animation data: every animation is taken to last CountFrame frames at FramePerSecond.
	public int CountFrame = 30;
	public int FramePerSecond = 30;

	public Material[] TableMaterial = new Material[0];
	public FunctionCallBackPlayEnd FunctionPlayEnd;
	public FunctionCallBackUserData FunctionUserData;
	public float RateOpacity = 1f;
	public float RateSpeed = 1f;
	public bool FlagHideForce;

	public int AnimationNo { get; private set; } = -1;
	public int PlayTimes { get; private set; }	// 0: loops until stopped
	public bool IsPlaying { get; private set; }
	public bool IsPausing { get; private set; }

	private Texture[] _tableTexture = new Texture[0];
	private ColorBlendOverwrite _colorBlendOverwrite;
	private float _timeElapsed;

	// -1 (or 0f for the speed) keeps the current setting; frames and labels need animation data and are not kept.
	public void AnimationPlay(int AnimationNo, int PlayTimes, int FrameInitial, float RateSpeed, PlayStyle KindStylePlay, string LabelStart, int FrameOffsetStart, string LabelEnd, int FrameOffsetEnd)
	{
		if (AnimationNo >= 0) this.AnimationNo = AnimationNo;
		if (PlayTimes >= 0) this.PlayTimes = PlayTimes;
		if (RateSpeed != 0f) this.RateSpeed = RateSpeed;
		_timeElapsed = 0f;
		IsPlaying = true;
		IsPausing = false;
	}

	public void AnimationStop()
	{
		if (!IsPlaying) return;
		IsPlaying = false;
		IsPausing = false;
		// The callback answers false to have the animation's object destroyed.
		if (FunctionPlayEnd != null && !FunctionPlayEnd(this, null)) Destroy(gameObject);
	}

	public void AnimationPause(bool FlagSwitch)
	{
		IsPausing = IsPlaying && FlagSwitch;
	}

	private void Update()
	{
		if (!IsPlaying || IsPausing || PlayTimes <= 0) return;
		_timeElapsed += Time.deltaTime * Mathf.Abs(RateSpeed);
		if (_timeElapsed * FramePerSecond >= CountFrame * PlayTimes) AnimationStop();
	}

	// The draw step: the stand-in has nothing to draw.
	public void animationLateUpdate() { }

	public ColorBlendOverwrite DataGetColorBlendOverwrite()
	{
		return _colorBlendOverwrite ?? (_colorBlendOverwrite = new ColorBlendOverwrite());
	}

	public Material[] TableMaterialCopy()
	{
		var table = new Material[TableMaterial.Length];
		for (int i = 0; i < table.Length; i++) table[i] = new Material(TableMaterial[i]);
		return table;
	}

	// Gives this root its own material table (and so its own textures), apart from the prefab it was copied from.
	public void TableMaterialCopySet()
	{
		TableMaterialChange(TableMaterialCopy(), false, null, false, null);
	}

	// The tables for instance and effect parts are not kept: the stand-in has no parts.
	public void TableMaterialChange(Material[] TableMaterialNew, bool FlagInstance, Material[] TableMaterialInstance, bool FlagEffect, Material[] TableMaterialEffect)
	{
		TableMaterial = TableMaterialNew;
		_tableTexture = (Texture[])_tableTexture.Clone();
	}

	public void TextureChangeTableMaterial(int Index, Texture2D DataTexture)
	{
		if (Index >= _tableTexture.Length) System.Array.Resize(ref _tableTexture, Index + 1);
		_tableTexture[Index] = DataTexture;
	}

	public Texture textureGetTableMaterial(int Index)
	{
		return Index < _tableTexture.Length ? _tableTexture[Index] : null;
	}
}
