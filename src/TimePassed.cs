/*
 * A condition met once a timer started in Awake, in game or real time per TimerMode, reports
 * expiry; the wait counts from Awake, not from the first check.
 */
using UnityEngine;

[AddComponentMenu("iCommand/Conditions/Time Passed")]
public class TimePassed : ICondition {

	//user variables
	public float WaitTime;
    public ObdeliaTimer.TimerMode TimerMode;
	ObdeliaTimer timer;

	void Awake() {
        switch (TimerMode) {
        case ObdeliaTimer.TimerMode.Gametime:
            timer = ObdeliaTimer.StartGametimeTimer(WaitTime);
            break;
        case ObdeliaTimer.TimerMode.Realtime:
            timer = ObdeliaTimer.StartRealtimeTimer(WaitTime);
            break;
        }
	}

	public override bool IsMet(){
		return timer.TimerHasExpired;
	}
}
