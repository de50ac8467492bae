/*
 * Moves this agent toward a target Transform that mouse clicks reposition, and hands nearby
 * enemies to the GameManager. Update places the target, and FixedUpdate pushes it to the agent and
 * scans the children of enemies.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]

public class Movement : MonoBehaviour
{
	[SerializeField]
	private float StopAccuracy;				// currently unused
	public LayerMask layerMask = -5;

	public Transform enemies;
	public Transform target; 
	private Vector3 destination;

	private NavMeshAgent agent;
	private RaycastHit hit;
	private Ray ray;
	[SerializeField]
	private Rigidbody rb;

	void Start()
	{
		rb = GetComponent<Rigidbody>();
		agent = GetComponent<NavMeshAgent>();
		destination = agent.destination;
	}
	
	void Update()
    {
		if (Input.GetButton("Fire1")){
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit))
				target.position = hit.point;
		}
			
		if (Input.GetButton("Fire2")){
			ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit))
				target.position = hit.point;
		}
		
	}
	
	void FixedUpdate()
	{
		destination = target.position;
		agent.destination = destination;
		
		// Squared distance is compared with 9, so an enemy 2.9 units away qualifies and one at 3
		// does not. OpenBackpack is called again on every physics step while the enemy stays in
		// range.
		foreach (Transform enemy in enemies)
			if ((transform.position-enemy.position).sqrMagnitude < 3*3)
			{
				GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager> ().OpenBackpack (enemy.gameObject);
			}
	}
}
