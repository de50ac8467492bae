using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFollowTarget : MonoBehaviour
{
	public Transform target;
    public Vector3 offset;
    public float acceleration = 0.1f;

    private Camera cam;

	// Use this for initialization
	void Start ()
    {
        cam = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Moves a fixed fraction of the remaining gap each frame, so the speed depends on frame
        // rate; 0.1 closes 10% per frame.
        cam.transform.position = Vector3.Lerp(cam.transform.position, target.position + this.offset, acceleration);
    }
}
