/*
 * Runs the key-based reward picker shown after a level. The player spends three keys on buttons
 * that each hide a coin amount, except that one random button holds the next skin and another
 * holds the next trail. The parity of the saved BestR decides which of those two is live this
 * round, and winning it bumps BestR so the prize kind alternates. Rewards are revealed after short
 * delays by OnCH, OnTrail and the OnCoin coroutine, and up to two ad refills give three more keys.
 * The loot methods open the sub-shop panel; while it is active, Update keeps time running and
 * previews the next prize once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LevelCompleteShopManager : MonoBehaviour
{
    public GameObject []  players;
    public GameObject [] Buttons;
    public GameObject [] keys;
    public Sprite[] trais;
    public GameObject Camera;
    public GameObject Get3xButton;
    public GameObject chooseText;
    public GameObject subShopPanel;
    public GameObject RatePanel;
    public GameObject BestSkin;
    public GameObject BestTrail;
    public GameObject FinishLine;
    public GameObject FinishLineBuildings;
    public GameObject canvas;
    public GameObject GamePanel;
    public GameObject EndPanel;
    int characterNum;
    int trailNum;
    public Text Coinstext;
    /// <summary>
    /// One flag per button index from 0 to 8. A set flag makes SelectButton ignore that button, and
    /// refills do not clear the flags.
    /// </summary>
    public bool[] select = new bool[9];
    /// <summary>
    /// Possible coin values. Start gives each button's label one of them at random, and
    /// SelectButton parses the label back into coins.
    /// </summary>
    int[] coinsNumbers = { 5, 10, 15, 20, 25 };
    /// <summary>
    /// Keys still to spend; their icons in keys are hidden from the highest index down.
    /// </summary>
    int KeysLeft = 3;
    bool showBest = true;
    bool skin, trail;
    int coinNum;
    /// <summary>
    /// Number of ad refills taken; the refill button appears only while it is below 2.
    /// </summary>
    int get3xCount = 0;
    void Start()
    {
        Coinstext.text = "" + PlayerPrefs.GetInt("Coins");
        Camera.transform.position = new Vector3(players[PlayerPrefs.GetInt("UnlockedCH")].transform.position.x, Camera.transform.position.y, Camera.transform.position.z);
        for (int i = 0; i < Buttons.Length; i++)
        {
            Buttons[i].transform.GetChild(1).GetChild(0).GetComponent<Text>().text = "" + coinsNumbers[UnityEngine.Random.Range(0, coinsNumbers.Length)];
        }
        // Range(0, 9) gives 0 to 8. On a clash the trail index moves up one, or down to 7 when
        // both are 8, so the two prizes always sit on different buttons.
        characterNum = UnityEngine.Random.Range(0, 9);
        trailNum = UnityEngine.Random.Range(0, 9);
        if (trailNum == characterNum)
        {
            if (characterNum <= 7)
            {
                trailNum++;
            }
            else
            {
                trailNum--;
            }
        }
        // An even BestR (0 on a fresh save) makes the skin the live prize; an odd one makes it the
        // trail.
        if (PlayerPrefs.GetFloat("BestR") % 2 == 0)
        {
            skin = true;
        }
        else
        {
            trail = true;
        }
    }
    private void Update()
    {
        // Time is restarted here because the level end paused it. The preview runs once and shows
        // trail sprite UnlockedTr + 1; e.g. with 2 unlocked it shows trais[3], the same sprite
        // OnTrail shows once that trail is unlocked.
        if (subShopPanel.activeSelf)
        {
            Time.timeScale = 1;
            if (showBest)
            {
                if (trail)
                {
                    BestTrail.SetActive(true);
                    BestSkin.SetActive(false);
                    BestTrail.GetComponent<Image>().sprite = trais[PlayerPrefs.GetInt("UnlockedTr") + 1];
                }
                else
                {
                    BestTrail.SetActive(false);
                    BestSkin.SetActive(true);

                }
                showBest = false;
                players[PlayerPrefs.GetInt("UnlockedCH")].GetComponent<Animator>().SetTrigger("PreviewTrail");

            }

        }

    }


    /// <summary>
    /// Spends one key on button num. The live skin or trail button unlocks that item and flips the
    /// parity of BestR. Any other button, including the prize button of the kind not live this
    /// round, adds its labelled coins. The reveals run after 0.5 seconds.
    /// </summary>
    public void SelectButton(int num)
    {
        if (select[num])
        {
            return;
        }
        else
        {
            if (KeysLeft >= 1)
            {
                if (num == characterNum && skin)
                {
                    Invoke("OnCH", .5f);
                    PlayerPrefs.SetFloat("BestR", PlayerPrefs.GetFloat("BestR") + 1);
                    PlayerPrefs.SetInt("UnlockedCH", PlayerPrefs.GetInt("UnlockedCH") + 1);
                    Buttons[num].transform.GetChild(0).GetComponent<Animator>().SetBool("unlock", true);

                }
                else if (num == trailNum && trail)
                {
                    Invoke("OnTrail", .5f);
                    PlayerPrefs.SetFloat("BestR", PlayerPrefs.GetFloat("BestR") + 1);
                    PlayerPrefs.SetInt("UnlockedTr", PlayerPrefs.GetInt("UnlockedTr") + 1);
                    Buttons[num].transform.GetChild(0).GetComponent<Animator>().SetBool("unlock", true);

                }
                else
                {
                    coinNum = num;
                    StartCoroutine(OnCoin());
                    Buttons[num].transform.GetChild(0).GetComponent<Animator>().SetBool("unlock", true);
                    PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + int.Parse(Buttons[num].transform.GetChild(1).GetChild(0).gameObject.GetComponent<Text>().text));
                }
                // Keys are hidden from index 2 down. With none left and fewer than two refills
                // taken, the ad button replaces the choose prompt.
                KeysLeft--;
                keys[KeysLeft].SetActive(false);
                if (KeysLeft == 0 && get3xCount < 2)
                {
                    Get3xButton.SetActive(true);
                    chooseText.SetActive(false);
                }
                select[num] = true;
            }
        }

    }
    void OnTrail()
    {

        Buttons[trailNum].transform.GetChild(3).gameObject.SetActive(true);
        Buttons[trailNum].transform.GetChild(3).gameObject.GetComponent<Image>().sprite = trais[PlayerPrefs.GetInt("UnlockedTr")];
        Buttons[trailNum].transform.GetChild(3).GetComponent<Animator>().SetBool("unlock", true);
        Buttons[trailNum].GetComponent<Button>().interactable = false;
    }
    void OnCH()
    {
        Buttons[characterNum].transform.GetChild(2).gameObject.SetActive(true);
        Buttons[characterNum].GetComponent<Button>().interactable = false;
    }
    /// <summary>
    /// coinNum is read after each wait, so a second coin pick during the wait sends the reveal to
    /// the newer button. If the reward's CanvasGroup is still fully transparent after 0.7 seconds,
    /// the reveal is played again.
    /// </summary>
    IEnumerator OnCoin()
    {
        yield return new WaitForSeconds(0.5f);
        Coinstext.text = "" + PlayerPrefs.GetInt("Coins");
        Buttons[coinNum].transform.GetChild(1).gameObject.SetActive(true);
        Buttons[coinNum].transform.GetChild(1).gameObject.GetComponent<Animator>().Rebind();
        Buttons[coinNum].transform.GetChild(1).gameObject.GetComponent<Animator>().enabled = true;
        Buttons[coinNum].transform.GetChild(1).gameObject.GetComponent<Animator>().Play(0);
        Buttons[coinNum].GetComponent<Button>().interactable = false;
        yield return new WaitForSeconds(0.7f);
        if (Buttons[coinNum].transform.GetChild(1).gameObject.GetComponent<CanvasGroup>().alpha == 0)
        {
            Coinstext.text = "" + PlayerPrefs.GetInt("Coins");
            Buttons[coinNum].transform.GetChild(1).gameObject.SetActive(true);
            Buttons[coinNum].transform.GetChild(1).gameObject.GetComponent<Animator>().Rebind();
            Buttons[coinNum].transform.GetChild(1).gameObject.GetComponent<Animator>().enabled = true;
            Buttons[coinNum].transform.GetChild(1).gameObject.GetComponent<Animator>().Play(0);
            Buttons[coinNum].GetComponent<Button>().interactable = false;
        }
    }
    public void Back()
    {
        // Returns to build scene 1.
        SceneManager.LoadScene(1);
    }

    public void GetThreeReward()
    {
        AndroidInterface.Instance.PlayAd(()=> {
            threeMethod(true, "");
                });
    }

    /// <summary>
    /// A refill restores three keys and their icons; buttons already opened stay ignored through
    /// select.
    /// </summary>
    void threeMethod(bool completed, string advertiser)
    {
        if (completed)
        {
            get3xCount++;
            KeysLeft = 3;
            keys[0].SetActive(true);
            keys[1].SetActive(true);
            keys[2].SetActive(true);
            chooseText.SetActive(true);
            Get3xButton.SetActive(false);
        }
        else
        {
            subShopPanel.SetActive(true);
        }
    }
    public void GetInstanLoot()
    {
        AndroidInterface.Instance.PlayAd(()=> {
            CompleteMethod(true, "");
                });
    }
    /// <summary>
    /// With completed true, resets the saved key cycle to 0 and opens the sub-shop with time
    /// running; otherwise only the end panel is shown.
    /// </summary>
    void CompleteMethod(bool completed, string advertiser)
    {
        if (completed)
        {
            PlayerPrefs.SetInt("Keys", 0);
            Time.timeScale = 1;
            subShopPanel.SetActive(true);
            Random.Range(0, 2);
        }
        else
        {
            EndPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Resets the saved key cycle to 0 and opens the sub-shop with time running, without an ad.
    /// </summary>
    public void GetMyLoot()
    {
        PlayerPrefs.SetInt("Keys", 0);
        Time.timeScale = 1;
        subShopPanel.SetActive(true);
    }
}
