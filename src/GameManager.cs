/*
 * Switches between the menu, map, backpack, fight, credits and shop panels by toggling their
 * active state, and holds the state of the current fight. OpenBackpack stores the touched enemy in
 * FightStarter, StartFight stores the chosen pet in PlayerFighter, and PlayerWon carries the
 * result. Other components reach this object through the GameController tag.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameManager : MonoBehaviour
{

    public GameObject mainMenu;
    public GameObject gameView;
    public GameObject backpack;
    public GameObject fightGame;
    public GameObject Credits;
    public GameObject shop;

    public GameObject FightStarter;
    public GameObject PlayerFighter;

    public bool PlayerWon;

    private AudioSource audio;

    // Use this for initialization
    void Start()
    {
        audio = GetComponent<AudioSource>();
    }

    private void Awake()
    {
        // Keeps this object and its fight state across scene loads; every session begins on the
        // main menu with the other panels hidden.
        DontDestroyOnLoad(this.gameObject);
        mainMenu.SetActive(true);
        gameView.SetActive(false);
        backpack.SetActive(false);
        fightGame.SetActive(false);
        Credits.SetActive(false);
        shop.SetActive(false);
    }

    public void Exit()
    {
        audio.Play();
        Application.Quit();
    }

    public void StartGame()
    {
        audio.Play();
        gameView.SetActive(true);
        mainMenu.SetActive(false);
    }

    public void OpenBackpack(GameObject enemy)
    {
        // The pet rows are rebuilt before the panel is shown, so they are in place when it
        // appears.
        backpack.GetComponentInChildren<Backpack>().Prepare();
        FightStarter = enemy;

        backpack.SetActive(true);
        gameView.SetActive(false);
    }

    public void CloseBackpack()
    {
        backpack.SetActive(false);
    }

    /// <summary>
    /// Credits and shop are left as they are.
    /// </summary>
    public void Restart()
    {
        mainMenu.SetActive(true);
        gameView.SetActive(false);
        backpack.SetActive(false);
        fightGame.SetActive(false);
    }

    public void OpenCredits()
    {
        audio.Play();
        mainMenu.SetActive(false);
        gameView.SetActive(false);
        fightGame.SetActive(false);
        Credits.SetActive(true);
    }

    public void CloseCredits()
    {
        audio.Play();
        mainMenu.SetActive(true);
        gameView.SetActive(false);
        fightGame.SetActive(false);
        Credits.SetActive(false);
    }

    /// <summary>
    /// PlayerFighter is set before fightGame is activated, because Fight.OnEnable reads it then.
    /// </summary>
    public void StartFight(GameObject pet)
    {
        PlayerFighter = pet;
        // CloseBackpack only hides the backpack, so the map and menu are hidden separately.
        CloseBackpack();
        gameView.SetActive(false);
        mainMenu.SetActive(false);
        fightGame.SetActive(true);
    }

    public void EndFight()
    {

        // FightStarter and PlayerFighter are not cleared here; the next OpenBackpack and
        // StartFight overwrite them.
        gameView.SetActive(true);
        fightGame.SetActive(false);
    }

    public void OpenShop()
    {
        shop.SetActive(true);
        gameView.SetActive(false);
    }

    public void CloseShop()
    {
        shop.SetActive(false);
        gameView.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
