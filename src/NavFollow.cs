/*
 * A coroutine started on enable keeps retargeting the NavMesh agent: to a point stopDist short of
 * target, or to a random nearby point when no target is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]

public class NavFollow : MonoBehaviour
{
	public Transform target;
	private Vector3 destination;
	
	private NavMeshAgent agent;

	public float stopDist = 2.5f, reroute = 0.1f;
	public float randMin = 5f, randMax = 15f;

	void OnEnable ()
	{
		agent = GetComponent<NavMeshAgent>();
		destination = agent.destination;

		StartCoroutine ("SetTarget");
	}

	IEnumerator SetTarget()
	{
		while (true)
		{
			if (target)
			{
				// With the target at the origin, this object at (10,0,0) and stopDist 2.5, the
				// result is (2.5,0,0).
				destination = target.position + (transform.position-target.position).normalized * stopDist;
			}
			else
				destination = transform.position + Random.insideUnitSphere * Random.Range(randMin,randMax);
			agent.destination = destination;

			// With default values, the wait is 0.01 to 0.11 seconds.
			yield return new WaitForSeconds (0.01f + reroute*Random.value);
		}
	}
}
