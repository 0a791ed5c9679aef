/*
 * Command that enables the agent and sends it, at the set speed and turn speed, to where the
 * Destination object stands when the command starts.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("iCommand/Commands/GoTo NavMeshLocation")]

public class GoToNavMeshLocation : ICommand {
    public NavMeshAgent Agent;
    public GameObject Destination;
    private Vector3 destination;
    public float NavAgentSpeed = 10;
    public float NavAgentTurnSpeed = 120F;
    public float Acceleration = 8f;

    override public IEnumerator ExecuteCommand()
    {
        Agent.enabled = true;
        Agent.SetDestination(Destination.transform.position);
        Agent.speed = NavAgentSpeed;
        Agent.angularSpeed = NavAgentTurnSpeed;
        destination = Destination.transform.position;
        destination.y = 0;
        Vector3 agentLoc = Agent.transform.position;
        agentLoc.y = 0;

        // Height is ignored: a goal at (3, 5, 4) and an agent at (3, 0, 4.3) are 0.3 apart, which
        // ends the loop. The command runs until the agent is within 0.4 of that goal.
        while(Vector3.Distance(destination, agentLoc) > 0.4f){
            agentLoc = Agent.transform.position;
            agentLoc.y = 0;
            yield return null;
        }
    }
}
