/*
 * A coroutine that yields this resumes once the current state on the layer reaches normalizedTime
 * 1. For a looping state, that happens at the end of its first cycle.
 */
using UnityEngine;

namespace Allavo.View.Gadget
{
	/// <summary>
	/// アニメーターの指定レイヤーで再生中のステートが最後まで進むのを待つ
	/// </summary>
	public class WaitForAnimation : CustomYieldInstruction
	{
		private readonly Animator _animator;
		private readonly int _layerIndex;

		public WaitForAnimation(Animator animator, int layerIndex)
		{
			_animator = animator;
			_layerIndex = layerIndex;
		}

		public override bool keepWaiting
		{
			get { return _animator.GetCurrentAnimatorStateInfo(_layerIndex).normalizedTime < 1f; }
		}
	}
}
