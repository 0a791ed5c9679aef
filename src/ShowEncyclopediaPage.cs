/*
 * Command that opens an encyclopedia page, unlocks it and marks it seen when it should show only
 * once. It then waits until the encyclopedia closes, plus a further delay.
 */
using UnityEngine;
using System.Collections;
using Encyclopedia;

[AddComponentMenu("iCommand/Commands/Show encyclopaedia page")]
public class ShowEncyclopediaPage : ICommand
{
    public PageNames newUnit;
    public float DelayAfterClose = 1f;
    public bool OnlyShowOnce;
    private bool encyclopediaOpen;

    public override IEnumerator ExecuteCommand()
    {
        UIEncyclopedia.Instance.OpenContentOnly(newUnit);
        encyclopediaOpen = true;
        UIEncyclopedia.Instance.UnlockPage(newUnit);
        if (OnlyShowOnce)
        {
            UIEncyclopedia.Instance.SaveAsSeen(newUnit);
        }
        // The handler removes itself on close, so each run leaves no subscription behind once the
        // encyclopedia closes.
        UIEncyclopedia.Instance.OnClose += EncyclopediaClosed;

        while(encyclopediaOpen)
        {
            yield return null;
        }

        yield return new WaitForSeconds(DelayAfterClose);
    }

    private void EncyclopediaClosed()
    {
        encyclopediaOpen = false;
        UIEncyclopedia.Instance.OnClose -= EncyclopediaClosed;
        // Input is blocked for the same span the command then waits after close.
        UIEncyclopedia.Instance.BlockInputForDuration(DelayAfterClose);
    }
}
