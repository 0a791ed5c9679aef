/*
 * Plays the button sound and opens the thank-you menu when charges are disabled, or the
 * hamster-tap menu otherwise.
 */
using UnityEngine;

public class HamsterTap : MonoBehaviour
{
    public void OnHamsterTap()
    {
        Singleton<SFXManager>.Instance.GlobalButtonPress.PlaySound(transform);

        if (ChargeManager.Instance.Disabled)
        {
            ChargeManager.Instance.UIRef.OpenThankYouMenu();
        }
        else
        {
            ChargeManager.Instance.UIRef.OpenHamsterTapMenu();
        }
    }
}
