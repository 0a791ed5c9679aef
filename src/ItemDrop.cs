/*
 * A clickable world drop. On mouse down it asks the server to pick it up and plays a collect
 * animation. When the server answers, a success adds the item to the inventory, and the drop is
 * destroyed five seconds later either way. It also destroys itself when the active scene changes,
 * and OnDestroy removes that scene handler.
 */
using System.Collections;
using System.Collections.Generic;
using AntidoteServer.Responses;
using Stores;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ItemDrop : MonoBehaviour
{
    [HideInInspector]
    public string ServerInstanceIdentifier;
    public string TypeIdentifier;
    [SerializeField]
    private Animator ItemAnimator;

    [Tooltip("This is for the server. This isn't the drop chance but the chance to drop this when a drop occurs. For example, 0.5 would mean 50% of the drops are this drop type.")]
    public float DropTypeSelectionChance;
	private void Start()
    {
        SceneManager.activeSceneChanged += DieOnSceneChange;
	}

    private void DieOnSceneChange (Scene current, Scene next)
    {
        Destroy (gameObject);
    }


	private void OnDestroy ()
	{
		SceneManager.activeSceneChanged -= DieOnSceneChange;
	}

	private void OnMouseDown ()
	{
        // The coroutine starts before PickUp, so the collider is switched off only after the next
        // frame.
        StartCoroutine("WaitAndRemoveCollider");
		PickUp ();
	}

	private IEnumerator WaitAndRemoveCollider()
	{
        //Need this because other scripts rely on existance, but should't be clickable after one frame
        yield return null;
		SphereCollider itemCollider = GetComponent<SphereCollider>();
		if (itemCollider != null)
        {
			itemCollider.enabled = false;
		}
	}
    
    public virtual void PickUp ()
    {
        // The server calls PickUpDropComplete back with this drop and its answer.
        Singleton<ServerManager>.Instance.PickUpDrop (this, PickUpDropComplete);
        if (ItemAnimator != null)
        {
            ItemAnimator.SetTrigger ("Collect");
        }
    }

    private void PickUpDropComplete (ItemDrop drop, ItemResponse response)
    {
		if (response.OperationSuccess)
        {
            Singleton<ItemManager>.Instance.AddItemFromServer (response);
		}
        // The delay applies whether or not the pickup succeeded.
        Destroy (drop.gameObject, 5);
    }

    public void ShowVisuals (bool toggle)
    {
		gameObject.SetActive (toggle);
	}

    protected void HideSelf ()
    {
        gameObject.SetActive (false);
    }
}
