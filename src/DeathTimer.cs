/*
 * Kills the Target once a game-time timer of length Duration runs out, with the timer started
 * either in Start or by a call to StartTimer. Update polls the timer each frame.
 */
using UnityEngine;

public class DeathTimer : MonoBehaviour {

    public Unit Target;
    [Tooltip("When the target is killed by this, does the player get the points? This works only for Enemy targets.")]
    public bool GainPoints = false;
    [Tooltip("After this time has passed the target is killed.")]
    public float Duration = 900.0f;
    public float PointsMultiplier = 1.0f;
    public bool StartTimerAtStart = true;

    private ObdeliaTimer timer;

    private void Start()
    {
        if (this.StartTimerAtStart)
        {
            this.StartTimer();
        }
    }

    private void Update()
    {
        if(this.timer != null && this.timer.TimerHasExpired)
        {
            this.KillTarget();
            // Dropping the timer makes the kill happen once; a later StartTimer arms a new one.
            this.timer = null;
        }
    }

    public void StartTimer()
    {
        timer = ObdeliaTimer.StartGametimeTimer(this.Duration);
    }


    private void KillTarget()
    {
        HealthSystem healthSystem = this.Target.HealthSystem;
        if (this.Target is Enemy)
        {
            if (this.GainPoints)
            {
                // The score is PointsValue times PointsMultiplier; for example, 40 times 1.5 adds
                // 60.
                Singleton<ScoreTracker>.Instance.AddScore(((Enemy)this.Target).PointsValue * this.PointsMultiplier);
            }

            healthSystem.InstakillEnemy();
        }
        else
        {
            // Every non-Enemy target uses the friendly instakill, and GainPoints is ignored.
            healthSystem.InstakillFriendly();
        }
    }
}
