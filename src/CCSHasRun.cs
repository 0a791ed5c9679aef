/*
 * IsMet is true once the referenced ConditionCommandSystem has finished at least one run.
 */
using UnityEngine;

[AddComponentMenu("iCommand/Conditions/CCS Has Run")]
public class CCSHasRun : ICondition {
    public ConditionCommandSystem ccsSystem;

    override public bool IsMet(){
        return ccsSystem.TimesRun > 0;
    }
}
