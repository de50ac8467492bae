using UnityEngine;

/// <summary>
/// Any contact with this enemy opens the backpack, where the player picks a pet to fight it.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class Enemy : MonoBehaviour {

    private void OnCollisionEnter(Collision coll)
    {
        Debug.Log("hi");
        // Only the name of the direct parent is checked, so the player's colliders must sit on
        // children of an object named exactly "Player".
        if (coll.collider.transform.parent != null && coll.collider.transform.parent.gameObject.name == "Player")
        {
            Debug.Log("Hit");
            GameObject gm = GameObject.FindGameObjectWithTag("GameController");
            gm.GetComponent<GameManager>().OpenBackpack(this.gameObject);
        }
    }

    /// <summary>
    /// Handles the same contact when a trigger collider is involved.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        Debug.Log("hi");
        if (collider.transform.parent != null && collider.transform.parent.gameObject.name == "Player")
        {
            Debug.Log("Hit");
            GameObject gm = GameObject.FindGameObjectWithTag("GameController");
            gm.GetComponent<GameManager>().OpenBackpack(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
