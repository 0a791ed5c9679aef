/*
 * Scene switches: Awake can set the server drop chance to zero and hide the inventory UI. Update
 * searches for the edit button by name until it finds it, then disables and hides it once.
 */
using Stores;
using UnityEngine;
using UnityEngine.UI;

public class LoadoutToggle : MonoBehaviour
{
    private const string pauseTestButtonName = "LoadoutEditButton";

    private bool pauseTestButtonDisabled;


    public bool DisableDrops;
    public bool DisableUI;
    public bool DisablePauseTestButton;

    private void Awake()
    {
        // When DisableDrops is false, the current chance is written back unchanged.
        Singleton<ServerManager>.Instance.Server.ChanceToDrop = DisableDrops ? 0f : Singleton<ServerManager>.Instance.Server.ChanceToDrop;
        Singleton<UIInventory>.Instance.gameObject.SetActive(!DisableUI);
    }

    private void Update()
    {
        if (!pauseTestButtonDisabled && DisablePauseTestButton)
        {
            // GameObject.Find only returns active objects, so the search repeats each frame until
            // the button appears.
            GameObject go = GameObject.Find(pauseTestButtonName);
            if (go != null)
            {
                go.GetComponent<Button>().interactable = false;
                go.GetComponent<Image>().enabled = false;
                go.GetComponentInChildren<Text>().enabled = false;
                go.SetActive(false);
                pauseTestButtonDisabled = true;
            }
        }
    }
}
