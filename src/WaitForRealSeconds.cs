/*
 * A coroutine wait that lasts the given real seconds from construction, unaffected by timeScale.
 */
using UnityEngine;

public sealed class WaitForRealSeconds : CustomYieldInstruction{
	private readonly float _endTime;

	public WaitForRealSeconds(float seconds) {
		this._endTime = Time.realtimeSinceStartup + seconds;
	}

	public override bool keepWaiting {
		get { return _endTime > Time.realtimeSinceStartup; }
	}
}
