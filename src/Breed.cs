using UnityEngine;

/// <summary>
/// A pet with rolled stats; variant selects which object in elements is shown.
/// </summary>
public class Breed : MonoBehaviour
{
    public int variant;

    public float hp;            //Die Lebenspunkte des Breeds
    public float damage;        //Der Manuelle Damage
    public float speed;         //Die Geschwindigkeit vom Manuellen Angriff
    public float autodamage;    //Der Damage der Auto Attack
    public float autospeed;     //Die Geschwindigkeit von Auto Attack

    public float strength;      //Die Stärke des Breeds

    public System.Collections.Generic.List<GameObject> elements;    //Die Varianten des Breeds


    private Vector3 scale;


    private void Awake()
    {
        variant = Mathf.FloorToInt(Random.value * elements.Count);

        float a = Random.value;
        float b = Random.value;
        float c = Random.value;
        float d = Random.value;
        float e = Random.value;

        float cb = b * c;
        float ed = e * d;

        // Each stat is its roll divided by this sum. For example, all rolls 0.5 give sum = 0.75,
        // hp ≈ 0.667 and damage ≈ 0.667 + 0.25 = 0.917. Rolls near zero make sum small and the
        // stats large.
        float sum = a * a + cb + ed;

        hp = a / sum;
        damage = b / sum + cb;
        speed = c / sum + cb;
        autodamage = d / sum + ed;
        autospeed = e / sum + ed;
    }

    private void Start()
    {
        // Runs in Start, after loading code has overwritten the Awake rolls, so strength uses the
        // final stats.
        strength = (hp * hp + hp + damage * speed + autodamage * autospeed) / 2;
        SetVariant(variant);

        scale = Vector3.one;

        Vector3 s = scale;
        // Each axis is sqrt(strength + one stat term); strength 4 and hp 1 give x ≈ 2.24.
        s.Scale(new Vector3(
            Mathf.Sqrt(strength + hp),
            Mathf.Sqrt(strength + autodamage * autospeed),
            Mathf.Sqrt(strength + damage * speed)
            ));

        transform.localScale = s;
    }

    public void SetVariant(int i)
    {
        variant = i;
        foreach (var e in elements)
        {
            e.SetActive(false);
        }

        elements[variant].SetActive(true);
        Vector3 s = scale;
        s.Scale(new Vector3(
            Mathf.Sqrt(strength + hp),
            Mathf.Sqrt(strength + autodamage * autospeed),
            Mathf.Sqrt(strength + damage * speed)
            ));

        transform.localScale = s;
    }

    /// <summary>
    /// The clone's Awake rerolls its stats, so every stat is reassigned here.
    /// </summary>
    public GameObject Copy(Transform target)
    {
        var g = Instantiate(gameObject, target);
        var p = g.GetComponent<Breed>();
        p.hp = hp;
        p.damage = damage;
        p.speed = speed;
        p.autodamage = autodamage;
        p.autospeed = autospeed;
        p.strength = strength;
        p.SetVariant(variant);

        return g;
    }
}
