using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows copies of both pets, scales their stats, and runs attacks until one side's HP drops below
/// zero.
/// </summary>
public class Fight : MonoBehaviour
{
    public Transform MonsuTarget;
    public Transform PlayerTarget;

    public GameManager gm;

    //UI
    public TextMeshProUGUI healths;

    //Looser
    private float AIhp;
    private float AIdamage;
    private float AIautodamage;

    //Player
    private float Playerhp;        //HP des Players
    private float Playerdamage;    //Manueller Angriff des Players
    private float Playerautodamage;//Angriff des Players, bei Autoangriff

    public Breed AI;
    public Breed Player;

    public float PlayerAttackTimer;//die Zeit bis zum nächsten Playerangriff
    public float AIAttackTimer;    //die Zeit bis zum nächsten AIAngriff

    private bool fightRunning = true;
    // Set while the attack's coroutine waits, so each attacker has one attack under way at a time.
    private bool playerAARunning, aiAARunning, aiTTHRunning;

    //Multiplikatoren
    [SerializeField] private float HpMultiplier = 10000;
    [SerializeField] private float DmgMultiplier = 200;
    [SerializeField] private float ADmgMultiplier = 20;


    private void OnEnable()
    {
        // Runs each time the panel opens: the previous fight's copies go.
        fightRunning = true;
        // Disabling the panel dropped the coroutines that were still waiting.
        playerAARunning = aiAARunning = aiTTHRunning = false;
        foreach (Transform t in MonsuTarget) Destroy(t.gameObject);
        foreach (Transform t in PlayerTarget) Destroy(t.gameObject);

        // The opponent comes from FightStarter and the player's pet from PlayerFighter; both must
        // hold a Breed in their children.
        AI = gm.FightStarter.GetComponentInChildren<Breed>();
        Player = gm.PlayerFighter.GetComponentInChildren<Breed>();

        AI.Copy(MonsuTarget);
        Player.Copy(PlayerTarget);

        // Raw stats are small, so they are scaled up; hp 0.667 becomes 6670.
        Playerhp = Player.hp * HpMultiplier;
        AIhp = AI.hp * HpMultiplier;

        Playerdamage =Player.damage * DmgMultiplier;
        AIdamage = AI.damage * DmgMultiplier;

        Playerautodamage = Player.autodamage * ADmgMultiplier;
        AIautodamage = AI.autodamage * ADmgMultiplier;
    }

    private void FixedUpdate()
    {
        if (fightRunning)
        {
            // Delay in seconds before the AI's next manual attack, from 0.1 to 3.
            float aiHitDelay = Random.Range(0.1f, 3);

            if (!playerAARunning) StartCoroutine(PlayerAA(Player.autospeed, Playerautodamage));
            if (!aiAARunning) StartCoroutine(AIAA(AI.autospeed, AIautodamage));
            if (!aiTTHRunning) StartCoroutine(AITTH(aiHitDelay)); //time till hit
        }

        NewBreed();
    }

    private void LateUpdate()
    {
        // Runs in LateUpdate, after coroutines resume, so the text shows this frame's damage.
        healths.SetText("PLAYER: " + Mathf.FloorToInt(Playerhp) + " AI: " + Mathf.FloorToInt(AIhp));
    }

    private void PlayerTakeDmg(float Dmg)
    {
        if (fightRunning)
        {
            if (Playerhp > 0) Playerhp -= Dmg;
            // Only a drop below zero ends the fight. fightRunning then stays false and ignores
            // hits still queued in coroutines.
            if (Playerhp < 0)
            {
                fightRunning = false;
                Playerhp = 0;
                // Result read by GameManager.
                gm.PlayerWon = false;
            }
        }
    }

    private void AiTakeDmg(float Dmg)
    {
        if (fightRunning)
        {
            if (AIhp > 0) AIhp -= Dmg;
            if (AIhp < 0)
            {
                fightRunning = false;
                AIhp = 0;
                gm.PlayerWon = true;
            }
        }
    }

    public void DmgButton()
    {
        // The cooldown is 1/speed seconds, so speed 0.5 means 2 s between clicks.
        if (Time.time > PlayerAttackTimer + (1.0f / Player.speed))
        {
            AiTakeDmg(Playerdamage);
            PlayerAttackTimer = Time.time;
        }
    }

    private void AIDmgButton()
    {
        if (Time.time > AIAttackTimer + (1.0f / AI.speed))
        {
            PlayerTakeDmg(AIdamage);
            AIAttackTimer = Time.time;
        }
    }

       
    private void NewBreed()
    {
        // Acts once when the fight is over: the opponent leaves the map, and after a win a copy of it
        // joins the backpack.
        if (fightRunning || !gm.FightStarter) return;

        if (gm.PlayerWon)
        {
            var backpack = gm.backpack.GetComponentInChildren<Backpack>();
            backpack.AddBreed(AI.Copy(backpack.player.transform).GetComponent<Breed>());
        }
        Destroy(gm.FightStarter);
    }

    IEnumerator PlayerAA(float PAAS, float PADMG)// Player auto attack, time by speed
    {
        // Waits 3 - autospeed seconds, so autospeed 1 gives 2 s and an autospeed of 3 or more
        // gives no wait.
        playerAARunning = true;
        yield return new WaitForSeconds(3 - PAAS);
        AiTakeDmg(PADMG);
        playerAARunning = false;
    }

    IEnumerator AIAA(float AIAAS, float AIADMG)// Ai auto attack, time by speed
    {
        aiAARunning = true;
        yield return new WaitForSeconds(3 - AIAAS);
        PlayerTakeDmg(AIADMG);
        aiAARunning = false;
    }

    /// <summary>
    /// The AI's manual attack, fired after a random delay and still gated by AIDmgButton's
    /// cooldown.
    /// </summary>
    IEnumerator AITTH(float t)
    {
        aiTTHRunning = true;
        yield return new WaitForSeconds(t);
        AIDmgButton();
        aiTTHRunning = false;
    }
}
