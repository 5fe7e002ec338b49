/*
 * Drives a shop screen for choosing a character model and a Breclets item, both stored in
 * PlayerPrefs under "Selected" and "Selectedbrec". Start enables the buttons up to the unlocked
 * counts, aligns the camera's x with the selected model, starts its preview animation and puts a
 * Breclets copy on each hand. SelectCh and SelectTrail write the new choice first, then call
 * ChangeCH on the Player component and rebuild the hand items from the stored values, so
 * PlayerPrefs is the shared state every method reads back. SelectOutfits and Selecttrails only
 * switch the tab highlight and the preview trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public GameObject ShopPanel;
    public GameObject ShopCurrentCamera;
    public GameObject player;
    public GameObject[] players;
    public GameObject[] Buttons;
    public GameObject[] TrailsButtons;
    public GameObject[] Breclets;
    GameObject lefthand;
    GameObject righthand;
    public GameObject outfitbutton;
    public GameObject trailbutton;
    public Color selectcolor;
    public Color unselectcolor;
    public Color selecticoncolor;
    public Color unselecticoncolor;
    // Start is called before the first frame update
    void Start()
    {
        
        // Loops over players.Length but indexes Buttons, so Buttons needs at least as many
        // entries. GetInt returns 0 when the key is missing, so button 0 is always enabled; with
        // UnlockedCH = 2, buttons 0, 1 and 2 are enabled and the rest disabled.
        for (int i = 0; i < players.Length; i++)
        {
            if (i <= PlayerPrefs.GetInt("UnlockedCH"))
            {
                Buttons[i].GetComponent<Button>().interactable = true;
                Buttons[i].GetComponent<Button>().image.color = new Color(0,61,0,255);
            }
            else
                Buttons[i].GetComponent<Button>().interactable = false;

            
        }
        // Same rule for the trail buttons, driven by UnlockedTr and bounded by
        // TrailsButtons.Length.
        for(int i = 0;i < TrailsButtons.Length; i++)
        {
            if (i <= PlayerPrefs.GetInt("UnlockedTr"))
            {
                TrailsButtons[i].GetComponent<Button>().interactable = true;
                TrailsButtons[i].GetComponent<Button>().image.color = new Color(0, 61, 0, 255);
            }
            else
                TrailsButtons[i].GetComponent<Button>().interactable = false;
        }
        // Only x changes, so the camera slides sideways to the selected model while keeping its
        // height and depth.
        ShopCurrentCamera.transform.position = new Vector3(players[PlayerPrefs.GetInt("Selected")].transform.position.x, ShopCurrentCamera.transform.position.y, ShopCurrentCamera.transform.position.z);
        players[PlayerPrefs.GetInt("Selected")].GetComponent<Animator>().SetTrigger("PreviewSkin");
        // Both hand bones are found by full path under the model; the path must exist on every
        // model in players, or Find returns null and reading .gameObject throws.
        lefthand = players[PlayerPrefs.GetInt("Selected")].transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/mixamorig:LeftHand").gameObject;
        righthand = players[PlayerPrefs.GetInt("Selected")].transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand").gameObject;
        // One copy per hand, parented with worldPositionStays false so the prefab's local
        // transform is applied relative to the hand.
        Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, lefthand.transform, false);
        Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, righthand.transform, false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShopPanelOn()
    {
  
        ShopPanel.SetActive(true);

        AndroidInterface.Instance.GameFinish();
    }
    public void SelectCh(int num)
    {
        // Rebind runs on the previous model before Selected is overwritten, resetting its animator
        // so it leaves the preview pose.
        players[PlayerPrefs.GetInt("Selected")].GetComponent<Animator>().Rebind();
        PlayerPrefs.SetInt("Selected", num);
        players[PlayerPrefs.GetInt("Selected")].GetComponent<Animator>().SetTrigger("PreviewSkin");
        ShopCurrentCamera.transform.position = new Vector3(players[PlayerPrefs.GetInt("Selected")].transform.position.x, ShopCurrentCamera.transform.position.y, ShopCurrentCamera.transform.position.z);
        player.GetComponent<Player>().ChangeCH();
        lefthand = players[PlayerPrefs.GetInt("Selected")].transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/mixamorig:LeftHand").gameObject;
        righthand = players[PlayerPrefs.GetInt("Selected")].transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand").gameObject;
        // No child means no item is attached yet; otherwise the first child of each hand is
        // destroyed and a new copy made. Destroy is deferred to the end of the frame, so the old
        // and new items briefly coexist.
        if (lefthand.transform.childCount == 0)
        {
            Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, lefthand.transform, false);
            Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, righthand.transform, false);
        }
        else
        {
            Destroy(lefthand.transform.GetChild(0).gameObject);
            Destroy(righthand.transform.GetChild(0).gameObject);
            Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, lefthand.transform, false);
            Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, righthand.transform, false);
        }
       
    }
    public void SelectTrail(int num)
    {
        // Stored first because the instantiations below read Selectedbrec back; the item goes onto
        // the currently selected model.
        PlayerPrefs.SetInt("Selectedbrec", num);
        player.GetComponent<Player>().ChangeCH();
        lefthand = players[PlayerPrefs.GetInt("Selected")].transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/mixamorig:LeftHand").gameObject;
        righthand = players[PlayerPrefs.GetInt("Selected")].transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/mixamorig:RightHand").gameObject;
        if (lefthand.transform.childCount == 0)
        {
            Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, lefthand.transform, false);
            Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, righthand.transform, false);
        }
        else
        {
            Destroy(lefthand.transform.GetChild(0).gameObject);
            Destroy(righthand.transform.GetChild(0).gameObject);
            Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, lefthand.transform, false);
            Instantiate(Breclets[PlayerPrefs.GetInt("Selectedbrec")].gameObject, righthand.transform, false);
        }
    }
    public void RateUs(string link)
    {
        
        Application.OpenURL(link);
        PlayerPrefs.SetInt("rate", 1);
    }

    public void SelectOutfits()
    {
        players[PlayerPrefs.GetInt("Selected")].GetComponent<Animator>().SetTrigger("PreviewSkin");
        // The chosen tab is scaled to 1.1 and given the select colors, the other reset to scale 1
        // and the unselect colors. Child 0 of each tab must carry an Image, used as its icon.
        outfitbutton.transform.localScale = Vector3.one * 1.1f;
        outfitbutton.GetComponent<Button>().image.color = selectcolor;
        outfitbutton.transform.GetChild(0).GetComponent<Image>().color = selecticoncolor;
        trailbutton.transform.localScale = Vector3.one * 1f;
        trailbutton.GetComponent<Button>().image.color = unselectcolor;
        trailbutton.transform.GetChild(0).GetComponent<Image>().color = unselecticoncolor;
    }
    public void Selecttrails()
    {
        // Mirror of SelectOutfits, with the trail tab highlighted and the PreviewTrail trigger
        // fired.
        players[PlayerPrefs.GetInt("Selected")].GetComponent<Animator>().SetTrigger("PreviewTrail");
        outfitbutton.transform.localScale = Vector3.one * 1f;
        outfitbutton.GetComponent<Button>().image.color = unselectcolor;
        outfitbutton.transform.GetChild(0).GetComponent<Image>().color = unselecticoncolor;
        trailbutton.transform.localScale = Vector3.one * 1.1f;
        trailbutton.GetComponent<Button>().image.color = selectcolor;
        trailbutton.transform.GetChild(0).GetComponent<Image>().color = selecticoncolor;
    }
}
