/*
 * Keeps up to enemyCount enemies around the character. Each Spawn call drops destroyed or
 * too-distant enemies and adds at most one new enemy. Start and Update call Spawn in a loop until
 * it returns false.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject character;
    public Transform enemyParent;
    public GameObject enemyPrefab;

    public List<GameObject> enemies;

    public int enemyCount = 10;

    public float distMin = 50;
    public float distMax = 150;

    private void Start()
    {
        while(Spawn()){}
    }

    private bool Spawn()
    {
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            if (!enemies[i])
            {
                enemies.RemoveAt(i);
                continue;
            }

            // Comparing squared distances avoids a square root; any enemy at distMax or farther is
            // destroyed.
            if ((enemies[i].transform.position - character.transform.position).sqrMagnitude >= (distMax * distMax))
            {
                Destroy(enemies[i]);
                enemies.RemoveAt(i);
            }
        }

        if (enemies.Count >= enemyCount) return false;

        var v2 = Random.insideUnitCircle;

        Vector3 v3;

        // Normalizing keeps only the direction, so the enemy lands distMin to distMax away on the
        // horizontal plane; direction (0.6, 0.8) at distance 100 gives offset (60, 0, 80).
        v3 = new Vector3(v2.x, 0, v2.y).normalized * Random.Range(distMin, distMax);

        var go = Instantiate(enemyPrefab, character.transform.position + v3, Quaternion.identity, enemyParent);

        if (!go)
        {
            Debug.LogError("Cannot Spawn", this);
            return false;
        }
        else
        {
            enemies.Add(go);
            return true;
        }
    }

    private void Update()
    {
        while (Spawn()) { }
    }
}
