/*
 * Wraps a tiled map around the player. The BoxCollider's size marks a rectangle from 0 to size on
 * x and z, and when the player crosses an edge, each child of this object shifts one box width or
 * depth the other way. FixedUpdate checks the player every physics step. OnTriggerExit applies the
 * same shift to colliders whose parent is named Player. OnDrawGizmos outlines the box slightly
 * below this object.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]

public class PlayerBorders : MonoBehaviour {

	private BoxCollider box;

	public GameObject player;

	void Awake ()
	{
		box = GetComponent <BoxCollider> ();
		box.isTrigger = true;
	}

	void Start ()
	{
		// this shouldnt be necessary but seems to reset on unity crash ... 
		box = GetComponent <BoxCollider> ();
		box.isTrigger = true;
	}

	void FixedUpdate ()
	{
		Vector3 vDir = new Vector3(); 
		// With size.x 100 and player x 105, vDir.x becomes -100, and every map child moves back
		// one width. A corner crossing sets both x and z.
		if (player.transform.position.x > box.size.x)
			vDir += new Vector3(-box.size.x,0,0);		
		if (player.transform.position.x < 0)
			vDir += new Vector3(box.size.x,0,0);

		if (player.transform.position.z > box.size.z)
			vDir += new Vector3(0,0,-box.size.z);
		if (player.transform.position.z < 0)
			vDir += new Vector3(0,0,box.size.z);

		if (vDir != Vector3.zero)
		{
			Debug.Log (vDir);
			foreach (Transform map in transform)
			{
				//needed to push the map around the player
				map.position += vDir;
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.transform.parent != null && other.transform.parent.gameObject.name == "Player")
		{
			Vector3 vDir = new Vector3(); 
			if (other.transform.position.x > box.size.x)
				vDir += new Vector3(-box.size.x,0,0);		
			if (other.transform.position.x < 0)
				vDir += new Vector3(box.size.x,0,0);

			if (other.transform.position.z > box.size.z)
				vDir += new Vector3(0,0,-box.size.z);
			if (other.transform.position.z < 0)
				vDir += new Vector3(0,0,box.size.z);
			
			Debug.Log (vDir);
			foreach (Transform map in transform)
			{
				//needed to push the map around the player
				map.position += vDir;
			}
		}
	}

	void OnDrawGizmos ()
	{
		if (!box)
			box = GetComponent <BoxCollider> ();

		Gizmos.color = Color.red;

		Gizmos.DrawWireCube (transform.position + Vector3.down * 0.1f , box.size);
	}
}
