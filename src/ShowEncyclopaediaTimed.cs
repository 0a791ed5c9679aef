/*
 * Waits Delay seconds of game time after Start, then either pops up buttons or opens the pages in
 * PagesToShow through the UIEncyclopaediaButtonStrip singleton, as ShowMode selects.
 */
using UnityEngine;

public class ShowEncyclopaediaTimed : MonoBehaviour
{
    public Encyclopedia.PageNames[] PagesToShow;
    public ShowMode ShowMode;
    public float Delay;

    private ObdeliaTimer timer;


    private void Start()
    {
        this.timer = ObdeliaTimer.StartGametimeTimer(Delay);
    }

    private void Update()
    {
        if (this.timer != null && this.timer.TimerHasExpired)
        {
            if (ShowMode == ShowMode.Buttons)
            {
                Singleton<UIEncyclopaediaButtonStrip>.Instance.ShowButtons(PagesToShow);
            }
            else
            {
                Singleton<UIEncyclopaediaButtonStrip>.Instance.ShowPages(PagesToShow);
            }

            // Dropping the timer keeps this from firing again on later frames.
            this.timer = null;
        }
    }
}
