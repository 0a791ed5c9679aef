/*
 * Base for effects that switch on and off. The hooks run only when the state changes, and
 * destroying the object deactivates it.
 */
using UnityEngine;

public abstract class Modifier : MonoBehaviour {
	protected abstract void OnActivate ();
	protected abstract void OnDeactivate ();

	public bool IsEnabled { get; protected set; }

	private void OnDestroy ()
	{
		Deactivate ();
	}

	public void Activate()
    {
		if (!IsEnabled)
        {
			OnActivate ();
            IsEnabled = true;
		}
	}

    public void Deactivate()
    {
		if (IsEnabled)
        {
			OnDeactivate ();
            IsEnabled = false;
		}
	}
}
