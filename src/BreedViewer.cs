/*
 * Shows one pet's stats as five image fill bars and starts a fight with that pet when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BreedViewer : MonoBehaviour
{
    public Breed breed;

    public Image i1;
    public Image i2;
    public Image i3;
    public Image i4;
    public Image i5;

    public Button button;

    private void Start()
    {
        // Each bar shows its stat divided by 10, so a stat of 10 or more fills the bar, since
        // fillAmount is clamped to 0..1.
        i1.fillAmount = breed.hp / 10;
        i2.fillAmount = breed.damage / 10;
        i3.fillAmount = breed.speed / 10;
        i4.fillAmount = breed.autodamage / 10;
        i5.fillAmount = breed.autospeed / 10;
    }

    public void Pressed()
    {
        GameObject gm = GameObject.FindGameObjectWithTag("GameController");
        gm.GetComponent<GameManager>().StartFight(breed.gameObject);
    }
}
