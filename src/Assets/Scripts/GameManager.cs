/*
 * Runs one race level. On start it reads the saved level number, builds the track from pattern
 * prefabs and places the finish line at the last pattern's END child. It also names the rivals and
 * turns off the scripts of every racer it finds. During the race, repeating invokes rank all
 * racers by straight-line distance to the finish once a second and fill the progress bar every
 * half second. CompleteStage freezes time and shows the result panels; on first place it advances
 * the saved level and the three-key chest cycle. The static LostLevel and patternNum keep their
 * values across a scene reload, so a lost level is rebuilt from the same patterns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Added to every rank computed in SetCurrentPostion; Start resets it to 0 on each load.
    /// </summary>
    public static int PositionsLost = 0;
    /// <summary>
    /// Static, so it keeps its value across the scene reload. True after a loss makes SetPattrens
    /// rebuild the track from patternNum; a win or a skip sets it back to false.
    /// </summary>
    public static bool LostLevel = false;
    static bool firstTime = true;
    public GameObject FinishLine;
    public GameObject FinishLineBuildings;
    public GameObject canvas;
    public GameObject GamePanel;
    public GameObject EndPanel;
    public GameObject WinPanel;
    public GameObject LosePanel;
    public GameObject PatternPosition;
    public GameObject Enemies;
    public GameObject ChasedEnemy;
    public GameObject WinInstantLootButton;
    public GameObject WinLootButton;
    public GameObject WinChestBox;
    public GameObject WinContinueButton;
    public GameObject playeButton;
    public GameObject CompleteGame;
    public Text PlayerPositiontext;
    public Text FinatPositionText;
    public Text FinalThText;
    public Text FinalPlaceText;
    public Text StageText;
    public Text CompletepanelStageText;
    public Image ProgressImage;
    public ParticleSystem completeparticle;
    /// <summary>
    /// Track piece prefabs. Indices 0 and 1 are placed directly for levels 1 and 2, and random
    /// picks draw from index 2 upward, so at least three are needed.
    /// </summary>
    public GameObject [] Patterns;
    public GameObject [] Keys;
    public static GameObject LastPattern;

    /// <summary>
    /// Rebuilt on every ranking pass: TotalPlayer holds the rivals and then the player,
    /// tempdistance keeps their distances in that order, and distance is the sorted copy.
    /// </summary>
    public List<GameObject> TotalPlayer = new List<GameObject>();
    List<float> distance = new List<float>();
    List<float> tempdistance = new List<float>();
    /// <summary>
    /// Last computed rank, which CompleteStage reads to decide win or loss; it starts at 1.
    /// </summary>
    int PlayerPosition = 1;
    string[] names = {"DANIEL", "JAMES", "EMILY", "JACK", "CONOR","AMELIA", "ADAM", "LIAM", "NOAH", "EMMA", "MIA",
    "ANNA", "OLIVIA", "CILLIAN", "HANNAH", "OLIVER", "SOPHIE", "AOIFE", "HARRY", "CHARLIE", "GRACE", "AVA", "FINN",
    "LILY", "FIONN", "PATRICK", "CHLOE", "DAVID", "LUKE", "MICHAEL", "CIAN", "SARAH", "DYLAN", "ELLA", "LUCY", "ALEX",
    "ALEXANDER", "MATTHEW", "JULIA", "RYAN", "BEN", "SAOIRSE", "ETHAN", "OISÍN", "SEÁN", "SAMUEL", "JOSEPH", "CIARA",
    "JOHN", "OSCAR", "LAUREN", "NATHAN", "SOFIA", "CARA", "TADHG", "DARRAGH", "LEO", "ROBYN", "BENJAMIN", "LEON", "AARON",
    "LENA", "ZOE", "FILIP", "MAX", "MAYA"};

    public Text coinstext;
    GameObject pattern;
    public GameObject pattern1;
    /// <summary>
    /// Pattern indices of the current track in build order, kept static so a lost level can be
    /// rebuilt the same way.
    /// </summary>
    public static List<int> patternNum = new List<int>();
    private Enemy [] enemies;
    private Player player;
    /// <summary>
    /// Player-to-finish distance at start, measured on the horizontal XZ plane; it is the
    /// denominator of the progress bar.
    /// </summary>
    float TotalDistance;
    public GameObject contactUs;
    void Start()
    {
        // A saved level of 101 means all 100 levels are done, so the play button is swapped for
        // the completion object.
        if (PlayerPrefs.GetInt("LevelNo") == 101)
        {
            playeButton.SetActive(false);
            CompleteGame.SetActive(true);
        }
        coinstext.text = "" + PlayerPrefs.GetInt("Coins");
        Time.timeScale = 1;
        PositionsLost = 0;

        // Levels below 10 get a leading zero, e.g. 7 shows as "07" and 12 as "12". The default of
        // 1 covers a fresh save with no key yet.
        if (PlayerPrefs.GetInt("LevelNo", 1) < 10)
        {
            StageText.text = "0" + PlayerPrefs.GetInt("LevelNo", 1);
        }
        else
        {
            StageText.text = "" + PlayerPrefs.GetInt("LevelNo", 1);
        }
        
        // Levels 1 and 2 use the fixed first and second prefabs and turn off both rival groups.
        // The SetInt writes the default so that later GetInt calls without a default also return
        // 1.
        if (PlayerPrefs.GetInt("LevelNo", 1) == 1)
        {
            PlayerPrefs.SetInt("LevelNo", 1);
            GameObject pattern = Instantiate(Patterns[0], PatternPosition.transform, false);
            // The finish line and its buildings are moved to the END child of the placed pattern.
            FinishLine.transform.position = pattern.transform.Find("END").gameObject.transform.position;
            FinishLineBuildings.transform.position = FinishLine.transform.position;
            Enemies.SetActive(false);
            ChasedEnemy.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("LevelNo", 1) == 2)
        {
            Enemies.SetActive(false);
            ChasedEnemy.SetActive(false);
            GameObject pattern = Instantiate(Patterns[1], PatternPosition.transform, false);
            FinishLine.transform.position = pattern.transform.Find("END").gameObject.transform.position;
            FinishLineBuildings.transform.position = FinishLine.transform.position;
        }
        else
        {
            SetPattrens();
        }
        
        SetNames();
        // Runs once after a 0.3 second delay and only acts from level 3 on.
        Invoke("SetEnemiesPositions", .3f);
        // The racers must be found before OffScripts and the TotalDistance measurement below,
        // because both use them.
        enemies = FindObjectsOfType<Enemy>();
        player = FindObjectOfType<Player>();
        InvokeRepeating("SetCurrentPostion", 0, 1);
        // Rivals and player start with their scripts off, so nobody moves until OffScripts(true)
        // is called.
        OffScripts(false);
        // Measured once here with y ignored, so the bar starts at 0 and reaches 1 at the finish
        // line.
        TotalDistance = Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.z), new Vector2(FinishLine.transform.position.x, FinishLine.transform.position.z));
        InvokeRepeating("ProgressBar", 0, .5f);
        contactUs.SetActive(AndroidInterface.contactUsControl);
    }

    /// <summary>
    /// Builds the track for level 3 onward by chaining prefabs. Each new one is parented under the
    /// previous one's END child so it starts where the last ends, and the finish line then moves to
    /// the final END.
    /// </summary>
    void SetPattrens()
    {
        // After a loss the stored indices are replayed in order, which gives the same track as the
        // lost attempt.
        if (LostLevel)
        {
            for (int i = 0; i < patternNum.Count; i++)
            {
                if (i == 0)
                {
                    pattern = Instantiate(Patterns[patternNum[i]], PatternPosition.transform, false);
                    pattern1 = pattern;
                }
                else if (i == 1)
                {
                    pattern = Instantiate(Patterns[patternNum[i]], pattern.transform.Find("END").transform, false);
                }
                else
                {
                    pattern = Instantiate(Patterns[patternNum[i]], pattern.transform.Find("END").transform, false);
                }
            }

            FinishLine.transform.position = pattern.transform.Find("END").gameObject.transform.position;
            FinishLineBuildings.transform.position = FinishLine.transform.position;
        }
        else
        {
            patternNum.Clear();
            // Random.Range with ints excludes the upper bound, so n is between 2 and
            // Patterns.Length - 1.
            int n = UnityEngine.Random.Range(2, Patterns.Length);
            patternNum.Add(n);
            pattern = Instantiate(Patterns[n], PatternPosition.transform, false);

            // Traced by level: levels 3 to 9 take only this second piece, for two pieces in all.
            // Level 10 takes both this piece and the next one, for three pieces. Level 11 onward
            // takes only the next one, so again two pieces.
            if(PlayerPrefs.GetInt("LevelNo") <= 10)
            {
               int k = UnityEngine.Random.Range(2, Patterns.Length);
               patternNum.Add(k);
            
               pattern = Instantiate(Patterns[k], pattern.transform.Find("END").gameObject.transform, false);
            }
             

            if (PlayerPrefs.GetInt("LevelNo") >= 10)
            {
                int l = UnityEngine.Random.Range(2, Patterns.Length);
                patternNum.Add(l);
              
                pattern = Instantiate(Patterns[l], pattern.transform.Find("END").gameObject.transform, false);


            }

            // Kept in the static LastPattern for use by other code.
            LastPattern = pattern;
            FinishLine.transform.position = pattern.transform.Find("END").gameObject.transform.position;
            FinishLineBuildings.transform.position = FinishLine.transform.position;
        }

    }
    /// <summary>
    /// The fill is the share of the starting distance already covered, e.g. a total of 100 with 25
    /// left gives 0.75.
    /// </summary>
    void ProgressBar()
    {
        float currentDistance = Vector2.Distance(new Vector2(player.transform.position.x, player.transform.position.z), new Vector2(FinishLine.transform.position.x, FinishLine.transform.position.z));

        float progressValue = (TotalDistance - currentDistance)/TotalDistance;

        ProgressImage.fillAmount = progressValue;
    }
    /// <summary>
    /// Turns the Enemy and Player components off or on. Turning them on also sets each racer's
    /// animator float Move to 2, using the Animator on the second child of its first child, so the
    /// animator must sit at that path.
    /// </summary>
    public void OffScripts(bool active) {
        if (!active) {
          
            for (int i = 0; i < enemies.Length; i++) {
                enemies[i].GetComponent<Enemy>().enabled = false;
            }
            player.GetComponent<Player>().enabled = false;
        }
        else {
            for (int i = 0; i < enemies.Length; i++) {
                enemies[i].GetComponent<Enemy>().enabled = true;
                enemies[i].transform.GetChild(0).GetChild(1).GetComponent<Animator>().SetFloat("Move", 2);
            }
            player.GetComponent<Player>().enabled = true;
            player.transform.GetChild(0).GetChild(1).GetComponent<Animator>().SetFloat("Move", 2);
        }
        

    }
    /// <summary>
    /// From level 3, moves the i-th child of the scene object ChasedEnemies to the first child of
    /// the i-th child of Blocks, 2 units lower, and activates it. Blocks needs at least as many
    /// children as ChasedEnemies.
    /// </summary>
    void SetEnemiesPositions()
    {
        if (PlayerPrefs.GetInt("LevelNo") >= 3)
        {
            GameObject chased = GameObject.Find("ChasedEnemies");
            GameObject blocks = GameObject.Find("Blocks");

            for (int i = 0; i < chased.transform.childCount; i++)
            {
                chased.transform.GetChild(i).transform.position = blocks.transform.GetChild(i).GetChild(0).transform.position;
                chased.transform.GetChild(i).transform.position = new Vector3(chased.transform.GetChild(i).transform.position.x, chased.transform.GetChild(i).transform.position.y - 2, chased.transform.GetChild(i).transform.position.z);
                chased.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// After the Shuffle extension is applied to names, rival i gets names[i] on the text at child
    /// 2, child 1. The number of rivals must not exceed the length of names.
    /// </summary>
    void SetNames()
    {
        names.Shuffle();
        Enemy[] rivals = FindObjectsOfType<Enemy>();
        for (int i = 0; i < rivals.Length; i++)
        {
            rivals[i].transform.GetChild(2).GetChild(1).GetComponent<Text>().text = names[i];
        }
    }
    /// <summary>
    /// Ranks all racers by 3D straight-line distance to the finish line, nearest first, without
    /// regard to the route.
    /// </summary>
    void SetCurrentPostion()
    {
        distance.Clear();
        tempdistance.Clear();
        TotalPlayer.Clear();

        Enemy[] rivals = FindObjectsOfType<Enemy>();

        for (int i = 0; i < rivals.Length; i++)
        {
            TotalPlayer.Add(rivals[i].gameObject);
        }
        TotalPlayer.Add(player.gameObject);
        for (int i = 0; i < TotalPlayer.Count; i++)
        {
            distance.Add(Vector3.Distance(TotalPlayer[i].transform.position, FinishLine.transform.position));
            tempdistance.Add(distance[i]);
        }
        // The sorted copy is matched back to racers by looking each value up in the unsorted
        // tempdistance. For example, distances 30, 10, 20 sort to 10, 20, 30, which gives the
        // second, third and first racer ranks 1, 2 and 3.
        distance.Sort();

        for (int i = 0; i < distance.Count; i++)
        {
            int index = tempdistance.IndexOf(distance[i]);
            // The rank is offset by PositionsLost, e.g. with 2 lost, the nearest racer shows 3 RD.
            int position = i + 1 + PositionsLost;
            // The player is told apart from rivals by its object name being exactly "Player".
            if (TotalPlayer[index].transform.name == "Player")
            {
                PlayerPositiontext.text = "" + position;
                PlayerPosition = position;
                // Suffixes follow the rank: 1 gets ST, 2 ND, 3 RD and every other rank TH. The
                // first child of the first child is shown only for whoever ranks first.
                if (position == 1)
                {
                    player.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                    PlayerPositiontext.text = "" + PlayerPositiontext.text + " ST";
                }
                else if (position == 2)
                {
                    PlayerPositiontext.text = "" + PlayerPositiontext.text + " ND";
                    player.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else if (position == 3)
                {
                    PlayerPositiontext.text = "" + PlayerPositiontext.text + " RD";
                    player.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    PlayerPositiontext.text = "" + PlayerPositiontext.text + " TH";
                    player.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
            }
            else
            {
                // Rivals show their rank on the text at child 2, child 0, with the same suffix and
                // first-place rules.
                TotalPlayer[index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text = "" + position;
                if (position == 1)
                {
                    TotalPlayer[index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text = "" + TotalPlayer[index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text + " ST";
                    TotalPlayer[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                }
                else if (position == 2)
                {
                    TotalPlayer[index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text = "" + TotalPlayer[index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text + " ND";
                    TotalPlayer[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else if (position == 3)
                {
                    TotalPlayer[index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text = "" + TotalPlayer[index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text + " RD";
                    TotalPlayer[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    TotalPlayer[index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text = "" + TotalPlayer[index].transform.GetChild(2).GetChild(0).gameObject.GetComponent<Text>().text + " TH";
                    TotalPlayer[index].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }
    public void CompleteStage()
    {
        // One last ranking pass runs first; then the repeating ranking is cancelled and timeScale
        // 0 pauses scaled time.
        SetCurrentPostion();
        CompletepanelStageText.text = "关卡 " + PlayerPrefs.GetInt("LevelNo") + "/100";
        GamePanel.SetActive(false);
        EndPanel.SetActive(true);
        CancelInvoke("SetCurrentPostion");
        Time.timeScale = 0;

        // The camera's parent stops following, jumps to 1.7 units right of and 4 units below the
        // player, and its Animator takes over.
        UnityEngine.Camera.main.transform.parent.GetComponent<CameraFollow>().enabled = false;
        UnityEngine.Camera.main.transform.parent.transform.position = new Vector3(player.transform.position.x + 1.7f, player.transform.position.y - 4, UnityEngine.Camera.main.transform.parent.transform.position.z);
        UnityEngine.Camera.main.transform.parent.GetComponent<Animator>().enabled = true;
        FinatPositionText.text = "" + PlayerPosition;
        AndroidInterface.Instance.GameFinish();
        // Only first place wins. The saved level goes up by one and LostLevel clears, so the next
        // level gets a fresh random track.
        if (PlayerPosition == 1)
        {
            PlayerPrefs.SetInt("LevelNo", PlayerPrefs.GetInt("LevelNo") + 1);
            LostLevel = false;
            completeparticle.Play();
            FinatPositionText.text = " " + PlayerPosition;
            WinPanel.SetActive(true);
            FinalThText.text = "ST";
            // The saved Keys count cycles 0, 1, 2 and back to 0. Each win lights the keys earned
            // so far and animates the new one; the third win also opens the chest, swaps the
            // instant loot button for the loot button and hides the continue button.
            if(PlayerPrefs.GetInt("Keys") == 0)
            {
                PlayerPrefs.SetInt("Keys", 1);
                Keys[0].transform.GetChild(1).gameObject.SetActive(true);
                Keys[0].transform.GetChild(2).gameObject.SetActive(true);
                Keys[0].GetComponent<Animator>().SetBool("unlock", true);

            }
            else if (PlayerPrefs.GetInt("Keys") == 1)
            {
                PlayerPrefs.SetInt("Keys", 2);
                Keys[0].transform.GetChild(1).gameObject.SetActive(true);
                Keys[0].transform.GetChild(2).gameObject.SetActive(true);
                Keys[1].transform.GetChild(1).gameObject.SetActive(true);
                Keys[1].transform.GetChild(2).gameObject.SetActive(true);
                Keys[1].GetComponent<Animator>().SetBool("unlock", true);

            }
            else if (PlayerPrefs.GetInt("Keys") == 2)
            {
                PlayerPrefs.SetInt("Keys", 0);
                Keys[0].transform.GetChild(1).gameObject.SetActive(true);
                Keys[0].transform.GetChild(2).gameObject.SetActive(true);
                Keys[1].transform.GetChild(1).gameObject.SetActive(true);
                Keys[1].transform.GetChild(2).gameObject.SetActive(true);
                Keys[2].transform.GetChild(1).gameObject.SetActive(true);
                Keys[2].transform.GetChild(2).gameObject.SetActive(true);
                Keys[2].GetComponent<Animator>().SetBool("unlock", true);
                WinInstantLootButton.SetActive(false);
                WinLootButton.SetActive(true);
                WinChestBox.GetComponent<Animator>().SetBool("unlock", true);
                WinChestBox.transform.GetChild(0).gameObject.SetActive(true);
                WinContinueButton.SetActive(false);
            }
        }
        else
        {
            // Any other place marks the level as lost, so the reload rebuilds the same patterns.
            LostLevel = true;
            if (PlayerPosition == 2)
            {
                FinalThText.text = "ND";
            }
            else if (PlayerPosition == 3)
            {
                FinalThText.text = "RD";
            }
            else
            {
                FinalThText.text = "TH";
            }
            // Only exactly 10th place shifts the suffix and place texts 40 units to the right.
            if (PlayerPosition == 10)
            {
                FinalThText.transform.position = new Vector3(FinalThText.transform.position.x + 40, FinalThText.transform.position.y, FinalThText.transform.position.z);
                FinalPlaceText.transform.position = new Vector3(FinalPlaceText.transform.position.x + 40, FinalPlaceText.transform.position.y, FinalPlaceText.transform.position.z);
            }
            LosePanel.SetActive(true);
        }
    }
    public void Restart()
    {
        // Reloads build scene 1; the static fields keep their values across the load.
        SceneManager.LoadScene(1);
    }
    public void Skip()
    {
        // The callback given to PlayAd always passes true, so it advances the saved level and
        // reloads scene 1.
        AndroidInterface.Instance.PlayAd(()=> {
            SkipMethod(true, "");
        });
    }
    void SkipMethod(bool completed, string advertiser)
    {
        if (completed)
        {
            PlayerPrefs.SetInt("LevelNo", PlayerPrefs.GetInt("LevelNo") + 1);
            LostLevel = false;
            SceneManager.LoadScene(1);
        }
        else
        {
            LosePanel.SetActive(true);
        }
    }
}
