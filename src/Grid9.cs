/*
 * An editor tool: its Remake context-menu item deletes earlier clones, then places three copies of
 * obj at offsets (x,0,z), (x,0,0) and (0,0,z) from this transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid9 : MonoBehaviour
{
    public GameObject obj;
    public Vector2 size;
    public List<GameObject> Clones;

    [ContextMenu("Remake")]
    void Remake()
    {
        for(int i = Clones.Count - 1; i >= 0; i-- )
        {
            // Entries whose clone is already gone are still removed from the list.
            if (Clones[i]) DestroyImmediate(Clones[i]);
            Clones.RemoveAt(i);
        }

        Clones.Add(Instantiate(obj, transform.position + new Vector3(size.x, 0, size.y), obj.transform.rotation, transform));
        Clones.Add(Instantiate(obj, transform.position + new Vector3(size.x, 0, 0), obj.transform.rotation, transform));
        Clones.Add(Instantiate(obj, transform.position + new Vector3(0, 0, size.y), obj.transform.rotation, transform));
    }
}
