/*
 * Tracks one scenario playback session. An AdvId of -1 means nothing is being read. A real id with
 * IsFinished false means reading, and FinishAdv then makes it read-finished. Reset clears the id,
 * the finish flag and the debug flag but keeps NextSceneName, which the constructor sets after
 * calling Reset.
 */
using UnityEngine;

namespace Allavo.Domain.Scenario
{
    public class Adv
	{
		private const int _nullAdvId = -1;

		public Adv()
		{
			Reset();
			NextSceneName = "Clubroom";
		}

		public int	AdvId		{ get; private set; }
		public bool	IsFinished	{ get; private set; }
		public string NextSceneName	{ get; private set; }
		public bool	IsDebugPlay	{ get; private set; }

		/// <summary>
		/// Leaves IsFinished as it is, so call Reset before starting another scenario after
		/// FinishAdv, or IsReadFinish stays true for the new id.
		/// </summary>
		public void SetAdvId(int advId)
		{
			AdvId = advId;
		}

		public void SetNextSceneName(string sceneName)
		{
			NextSceneName = sceneName;
		}

		public bool IsReading()
		{
			return AdvId != _nullAdvId && !IsFinished;
		}

		public bool IsReadFinish()
		{
			return AdvId != _nullAdvId &&  IsFinished;
		}

		public bool IsNotRead()
		{
			return AdvId == _nullAdvId;
		}

		public void FinishAdv()
		{
			IsFinished = true;
		}

		public void Reset()
		{
			AdvId = _nullAdvId;
			IsFinished = false;
			IsDebugPlay = false;
		}

		public void SetDebugPlay(bool v)
		{
			IsDebugPlay = v;
		}
	}
}
