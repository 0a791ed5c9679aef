/*
 * Command that unlocks an encyclopedia page and marks it seen without opening it, completing after
 * one frame.
 */
using UnityEngine;
using System.Collections;
using Encyclopedia;

[AddComponentMenu("iCommand/Commands/Unlock encyclopaedia page")]
public class UnlockEncyclopediaPage : ICommand
{
    public PageNames newUnit;

    public override IEnumerator ExecuteCommand()
    {
        UIEncyclopedia.Instance.UnlockPage(newUnit);
        UIEncyclopedia.Instance.SaveAsSeen(newUnit);
        yield return null;
    }
}
