/*
 * Base component for conditions: subclasses define IsMet, and InternalIsMet calls it once, negates
 * the result when invertCondition is set, stores it in wasMet and returns it.
 */
using UnityEngine;

[RequireComponent(typeof(ConditionCommandSystem))]
[System.Serializable]
	public abstract class ICondition : MonoBehaviour {

	public bool invertCondition;
	public int order;

    public string hintText;

	//Unity
    public abstract bool IsMet();

	private bool wasMet;

    /// <summary>
    ///  To pickup on if the state switches
    /// </summary>
	public bool InternalIsMet(){
		if(invertCondition){
			var ret = !IsMet();
			if(ret != wasMet)
			{
				wasMet = ret;
			}
			return ret;
		}else{
			var ret = IsMet();
			if(ret != wasMet)
			{
				wasMet = ret;
			}
			return ret;
		}
	}

	private void OnDrawGizmos(){
	}
}
