/*
 * Drives an Image's fill amount from zero to full over each timer period and restarts the timer
 * when it expires; nothing animates until StartRotateTimer is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleFillSpinner : MonoBehaviour
{
    public Image CircularObject;
    public float Period;
    ObdeliaTimer timer;

    // Use this for initialization
    void Start ()
    {
        CircularObject.fillAmount = 0;
    }

    public void StartRotateTimer()
    {
        timer = ObdeliaTimer.StartRealtimeTimer(Period);
    }

    // Update is called once per frame
    void Update ()
    {
        // Stays null until StartRotateTimer runs, so the fill remains at zero.
        if (timer != null)
        {
            if (timer.TimerHasExpired)
            {
                StartRotateTimer();
            }
            else
            {
                CircularObject.fillAmount = timer.NormalizedProgress;
            }
        }
    }
}
