/*
 * Displays a hidden panel that, once active, refreshes its text every frame with the level's
 * win/lose state.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugUI : MonoBehaviour
{
    public Text TextField;

    private void Awake()
    {
        // Update only runs after something reactivates this object.
        gameObject.SetActive(false);
    }

    private void Update()
    {
        string debugText = $"Debug status:\n{CurrentLevelStateManager.Instance.WinLoseConditionState()}";
        TextField.text = debugText;
    }
}
