/*
 * Keeps the player's pets as Breed instances under the player and saves each pet's variant and
 * five stats in PlayerPrefs, under keys built from its list index. Awake loads the saved pets.
 * AddBreed appends a pet and rewrites the whole save. Prepare rebuilds the UI list with one
 * BreedViewer row per pet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Backpack : MonoBehaviour
{
    public GameObject breedviewerprefab;
    public GameObject breedlist;
    public GameObject petPrefab;
    public GameObject player;

    public List<Breed> breeds;
    public List<Item> items;

    private void Awake()
    {
        Load();

        // A new game, with nothing saved, starts with one pet of rolled stats.
        if (breeds.Count == 0) AddBreed(Instantiate(petPrefab, player.transform.position, player.transform.rotation, player.transform).GetComponent<Breed>());
    }

    private void Load()
    {
        int count = PlayerPrefs.GetInt("BreedsCount", 0);

        for(int i = 0; i < count; i++)
        {
            breeds.Add(LoadBreed(i));
        }
    }

    private void Save()
    {
        // Unity treats a destroyed pet as false, so it is dropped before counting; this keeps the
        // saved indices contiguous from 0 to count-1, matching how Load reads them back.
        breeds.RemoveAll(e => !e);

        PlayerPrefs.SetInt("BreedsCount", breeds.Count);

        for(int i = 0; i < breeds.Count; i++)
        {
            // Keys for indices at or past the new count are left in place, but Load never reads
            // them because it stops at BreedsCount.
            SaveBreed(i);
        }
    }

    private void SaveBreed(int i)
    {
        PlayerPrefs.SetInt("Breeds" + i + "Variant", breeds[i].variant);
        PlayerPrefs.SetFloat("Breeds" + i + "HP", breeds[i].hp);
        PlayerPrefs.SetFloat("Breeds" + i + "DMG", breeds[i].damage);
        PlayerPrefs.SetFloat("Breeds" + i + "SPD", breeds[i].speed);
        PlayerPrefs.SetFloat("Breeds" + i + "ADMG", breeds[i].autodamage);
        PlayerPrefs.SetFloat("Breeds" + i + "ASPD", breeds[i].autospeed);
    }

    private Breed LoadBreed(int i)
    {
        // Breed.Awake rolls random stats and a variant during Instantiate, and the assignments
        // below overwrite them with the saved values; strength is not saved but recomputed in
        // Breed.Start.
        GameObject g = Instantiate(petPrefab, player.transform.position, player.transform.rotation, player.transform);
        var b = g.GetComponent<Breed>();

        b.variant = PlayerPrefs.GetInt("Breeds" + i + "Variant");
        b.hp = PlayerPrefs.GetFloat("Breeds" + i + "HP");
        b.damage = PlayerPrefs.GetFloat("Breeds" + i + "DMG");
        b.speed = PlayerPrefs.GetFloat("Breeds" + i + "SPD");
        b.autodamage = PlayerPrefs.GetFloat("Breeds" + i + "ADMG");
        b.autospeed = PlayerPrefs.GetFloat("Breeds" + i + "ASPD");

        return b;
    }

    public void AddBreed(Breed b)
    {
        breeds.Add(b);
        Save();
    }

    public void Prepare()
    {
        // Children are destroyed back to front, so each index stays valid; DestroyImmediate clears
        // the old rows before the new ones are added.
        for (int i = breedlist.transform.childCount - 1; i >= 0; i--) DestroyImmediate(breedlist.transform.GetChild(i).gameObject);

        foreach (var breed in breeds)
        {
            var v = Instantiate(breedviewerprefab, breedlist.transform).GetComponent<BreedViewer>();
            v.breed = breed;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
