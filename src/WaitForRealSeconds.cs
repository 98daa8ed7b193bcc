/*
 * A coroutine yield that waits a number of real seconds from construction, unaffected by
 * Time.timeScale.
 */
using UnityEngine;

public sealed class WaitForRealSeconds : CustomYieldInstruction
{
	public WaitForRealSeconds(float seconds)
	{
		_endTime = Time.realtimeSinceStartup + seconds;
	}

	public override bool keepWaiting
	{
		get { return _endTime > Time.realtimeSinceStartup; }
	}

	private readonly float _endTime;
}
