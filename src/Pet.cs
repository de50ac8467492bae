/*
 * Each physics step sends the agent to the point stopDist from target on this object's side, so it
 * trails the target without reaching it.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]

public class Pet : MonoBehaviour
{
	public Transform target;
	private Vector3 destination;
	
	private NavMeshAgent agent;

	public float stopDist = 2.5f;

	void Start ()
	{
		agent = GetComponent<NavMeshAgent>();
		destination = agent.destination;
	}

	void FixedUpdate()
	{
		destination = target.position + (transform.position-target.position).normalized * stopDist;
		agent.destination = destination;
	}
}
