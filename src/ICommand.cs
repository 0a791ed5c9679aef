using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ConditionCommandSystem))]
public abstract class ICommand : MonoBehaviour {

	public int order;
	public bool isBlocking;
    public string rewardText;

	//Unity
	private void Update(){
	}

	/// Command logic goes here.
	/// Manages the routine for executing its command
	/// Override ExecuteCommand for unique commands
	public abstract IEnumerator ExecuteCommand();

	private void OnDrawGizmos(){
	}

    /// <summary>
    /// Virtual so a command can build its own reward text; the base returns the inspector field
    /// unchanged.
    /// </summary>
    public virtual string GetRewardText {
        get {
            return rewardText;
        }
    }
}
