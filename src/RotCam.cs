/*
 * Follows Target's position every frame and turns by RotationSpeed degrees per frame while Q or E
 * is held.
 */
using UnityEngine;

public class RotCam : MonoBehaviour {

	public Transform Target;
	public float RotationSpeed = 5;
	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.Q))
		{
			transform.Rotate(0, RotationSpeed, 0);
		}
		if(Input.GetKey(KeyCode.E))
		{
			transform.Rotate(0, -RotationSpeed, 0);
		}
		transform.position = Target.position;
	}
}
