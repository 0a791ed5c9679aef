/*
 * Command that halts the agent, drops its path and disables it; GoToNavMeshLocation turns the
 * agent back on before moving it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("iCommand/Commands/Clear NavMeshAgent Target")]
public class ClearNavMeshAgentTarget : ICommand {
    public NavMeshAgent Agent;

    override public IEnumerator ExecuteCommand()
    {
        Agent.Stop();
        Agent.ResetPath();
        Agent.enabled = false;
        yield return null;
    }
}
