/*
 * Condition whose IsMet always returns false.
 */
using UnityEngine;

[AddComponentMenu("iCommand/Conditions/Impossible Hint")]
public class ImpossibleHint : ICondition {

    override public bool IsMet(){
        return false;
    }
}
