// The game's two scenes, built from code as Unity would load them: blank placeholder objects (no art) with the
// hierarchy, names, tags, layers and inspector fields that the scripts read. Prefabs are held under an inactive
// "Prefabs" object, so that only their clones wake.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Sets the number of skin prefabs, bracelets, preview models, shop skin buttons and shop trail
    /// buttons. The loot trail sprites number one more.
    /// </summary>
    public const int Skins = 6;
    /// <summary>
    /// Both values are written into runner Speed fields; the rivals get a little less than the
    /// player.
    /// </summary>
    public const float PlayerSpeed = 800;
    public const float RivalSpeed = 740;
    const float RunnerMass = 1, RunnerDrag = 2;

    /// <summary>
    /// These are the build indexes that SceneManager.LoadScene takes. The builders run inside
    /// EngineLoop's scene load, where waking waits until the whole scene exists.
    /// </summary>
    public static void Register()
    {
        EngineLoop.AddScene(0, BuildSplash);
        EngineLoop.AddScene(1, BuildGame);
    }

    public static void BuildSplash()
    {
        Make("AndroidInterface", null).AddComponent<AndroidInterface>();
        GameObject splash = Make("Splash", null);
        splash.AddComponent<Splash>();
        splash.AddComponent<SplashAnimation>();
    }

    public static void BuildGame()
    {
        Transform prefabs = Make("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        // Many fills in index order, so element i is the object named with i; for example,
        // skins[2] is "Skin 2".
        GameObject[] skins = Many(Skins, i => Model("Skin " + i, prefabs));
        GameObject[] bracelets = Many(Skins, i => Make("Bracelet " + i, prefabs));
        GameObject[] rivalModels = Many(3, i => Model("Rival Model " + i, prefabs));

        GameObject patternPosition = Make("PatternPosition", null);
        Transform finish = Make("Finish", null).transform;
        // A trigger 60 wide, 8 high and 1 deep at the origin of Finish; layer 14 is given as it
        // stands.
        GameObject finishLine = Box("FinishLine", finish, Vector3.zero, new Vector3(60, 8, 1), true).gameObject;
        finishLine.layer = 14;

        Transform canvas = Make("Canvas", null).transform;
        // Every canvas child meant as a screen section ends in "Panel", so the host prints each on
        // its own line. WinPanel and LosePanel nest inside EndPanel.
        Transform gamePanel = Make("GamePanel", canvas).transform;
        Transform endPanel = Make("EndPanel", canvas).transform;
        Transform winPanel = Make("WinPanel", endPanel).transform;
        Transform losePanel = Make("LosePanel", endPanel).transform;
        Transform lootPanel = Make("LootPanel", canvas).transform;
        Transform shopPanel = Make("ShopPanel", canvas).transform;
        GameObject complete = Make("GameCompletePanel", canvas);
        Label("Message", complete.transform, "ALL 100 LEVELS DONE");

        // The player starts at (0, 0.5, 1), at the same z as the three rivals.
        GameObject player = Make("Player", null, 0, 0.5f, 1);
        Player runner = Runner(player).AddComponent<Player>();
        player.tag = "Player";
        runner.Speed = PlayerSpeed;
        // Body must stay the player's first child and Crown the Body's first child, because the
        // screen printout reads the crown at child 0 of child 0.
        Transform body = Make("Body", player.transform).transform;
        Make("Crown", body).SetActive(false);
        Model("Model", body);
        Text playerPlace = Label("Place", Make("Label", player.transform).transform, "");
        Transform effects = Make("Effects", player.transform).transform;
        // The eight effects are handed out by index: Effect 0 to Run, Effect 1 to jump, and so on
        // up to Effect 7 to bigjump.
        ParticleSystem[] particles = Many(8, i => Make("Effect " + i, effects).AddComponent<ParticleSystem>());
        runner.Run = particles[0];
        runner.jump = particles[1];
        runner.land = particles[2];
        runner.jumpleft = particles[3];
        runner.jumpright = particles[4];
        runner.Speedup = particles[5];
        runner.speedlines = particles[6];
        runner.bigjump = particles[7];
        runner.players = skins;
        runner.Breclets = bracelets;

        GameObject enemies = Make("Enemies", null);
        GameObject chased = Make("ChasedEnemies", null);
        // Rivals 1 to 3 stand at x = i * 3.5 - 5, that is -5, -1.5 and 2, and at z = 1.
        for (int i = 0; i < 3; i++)
        {
            Rival("Rival " + (i + 1), enemies.transform, i * 3.5f - 5, 1, rivalModels);
        }
        for (int i = 0; i < 2; i++)
        {
            // Two more rivals at the ChasedEnemies origin. They are made inactive, so their
            // scripts stay asleep until shown.
            Rival("Chased Rival " + (i + 1), chased.transform, 0, 0, rivalModels).SetActive(false);
        }

        GameObject rig = Make("CameraRig", null, 0, 5, -6);
        CameraFollow follow = rig.AddComponent<CameraFollow>();
        follow.target = player.transform;
        follow.offset = new Vector3(0, 4.5f, -7);
        rig.AddComponent<Animator>().enabled = false;
        // Enabled and tagged MainCamera, so Camera.main finds this camera.
        Make("Main Camera", rig.transform).AddComponent<Camera>().gameObject.tag = "MainCamera";

        GameManager game = Make("GameManager", null).AddComponent<GameManager>();
        game.FinishLine = finishLine;
        game.FinishLineBuildings = Make("FinishLineBuildings", finish);
        game.canvas = canvas.gameObject;
        game.GamePanel = gamePanel.gameObject;
        game.EndPanel = endPanel.gameObject;
        game.WinPanel = winPanel.gameObject;
        game.LosePanel = losePanel.gameObject;
        game.PatternPosition = patternPosition;
        game.Enemies = enemies;
        game.ChasedEnemy = chased;
        game.CompleteGame = complete;
        game.StageText = Label("StageText", gamePanel, "");
        game.coinstext = Label("CoinsText", gamePanel, "");
        game.ProgressImage = Make("ProgressBar", gamePanel).AddComponent<Image>();
        game.ProgressImage.fillAmount = 0;
        game.playeButton = Button("PlayButton", gamePanel);
        game.contactUs = Button("ContactUsButton", gamePanel);
        game.PlayerPositiontext = playerPlace;
        game.CompletepanelStageText = Label("StageCompleteText", endPanel, "");
        game.FinatPositionText = Label("PositionText", endPanel, "");
        game.FinalThText = Label("ThText", endPanel, "");
        game.FinalPlaceText = Label("PlaceText", endPanel, "PLACE");
        game.Keys = Many(3, i => Slot("WinKey " + i, winPanel));
        game.WinChestBox = Make("ChestBox", winPanel);
        game.WinChestBox.AddComponent<Animator>();
        Make("ChestBox open", game.WinChestBox.transform).AddComponent<Image>().gameObject.SetActive(false);
        game.WinInstantLootButton = Button("InstantLootButton", winPanel);
        game.WinLootButton = Button("LootButton", winPanel);
        // On the win panel only InstantLootButton and ContinueButton show at first; LootButton
        // starts hidden.
        game.WinLootButton.SetActive(false);
        game.WinContinueButton = Button("ContinueButton", winPanel);
        // RestartButton and SkipButton are held in no field. The host finds them by name.
        Button("RestartButton", losePanel);
        Button("SkipButton", losePanel);
        game.completeparticle = Make("Confetti", null).AddComponent<ParticleSystem>();
        // Rooftops are (gap, length, height) triples. For Pattern 1, roof 0 spans z 0 to 25 at
        // height 0. Roof 1 starts after a gap of 3 and spans z 28 to 48. Roof 2 spans z 48 to 73
        // at height 1.5.
        game.Patterns = new[]
        {
            Pattern("Pattern 0", prefabs, 0, 30, 0, 3, 30, 0),
            Pattern("Pattern 1", prefabs, 0, 25, 0, 3, 20, 0, 0, 25, 1.5f),
            Pattern("Pattern 2", prefabs, 0, 20, 0, 3, 20, 0),
            Pattern("Pattern 3", prefabs, 0, 15, 0, 2.5f, 25, 0),
            Pattern("Pattern 4", prefabs, 0, 25, 0, 3, 15, 0)
        };
        // Obstacles go on Pattern 1 only, at z values on its roofs: Slide at 8 and the wall at 18
        // on roof 0, JumpBoost at 36 and the billboard at 42 on roof 1.
        Transform course = game.Patterns[1].transform;
        // Slide, JumpBoost and billboard_mesh are triggers, with layers 12 and 11 set as they
        // stand. Building Wall, 4 high from the roof, is the only solid one.
        Box("Slide", course, new Vector3(0, 0.75f, 8), new Vector3(16, 1.5f, 0.5f), true).gameObject.layer = 12;
        Box("Building Wall", course, new Vector3(1.4f, 2, 18), new Vector3(1.2f, 4, 8));
        Box("JumpBoost", course, new Vector3(0, 0.5f, 36), new Vector3(16, 1, 0.5f), true).gameObject.layer = 11;
        Box("billboard_mesh", course, new Vector3(0, 1, 42), new Vector3(16, 2, 0.5f), true);

        // Previews stand at x = 100 + 3i (Preview 2 at x 106). The loot and shop cameras are
        // placed at (100, 1, -4) near them.
        Transform previews = Make("Previews", null, 100, 0, 0).transform;
        GameObject[] previewModels = Many(Skins, i => Model("Preview " + i, previews));
        for (int i = 0; i < Skins; i++)
        {
            previewModels[i].transform.localPosition = new Vector3(i * 3, 0, 0);
        }

        LevelCompleteShopManager loot = Make("LevelCompleteShopManager", null).AddComponent<LevelCompleteShopManager>();
        loot.players = previewModels;
        loot.Camera = Make("LootCamera", null, 100, 1, -4);
        loot.Coinstext = Label("LootCoinsText", lootPanel, "");
        loot.chooseText = Label("ChooseText", lootPanel, "CHOOSE A BOX").gameObject;
        loot.keys = Many(3, i => Make("LootKey " + i, lootPanel).AddComponent<Image>().gameObject);
        loot.Get3xButton = Button("MoreKeysButton", lootPanel);
        loot.Get3xButton.SetActive(false);
        loot.BestSkin = Make("BestSkin", lootPanel);
        loot.BestSkin.AddComponent<Image>();
        loot.BestTrail = Make("BestTrail", lootPanel);
        loot.BestTrail.AddComponent<Image>();
        // Nine loot boxes, Box 0 to Box 8, which are the names that Program's box command presses.
        loot.Buttons = Many(9, i => LootBox("Box " + i, lootPanel));
        // Sprites are plain objects outside the hierarchy, Skins + 1 = 7 of them.
        loot.trais = Many(Skins + 1, i => new Sprite { name = "Trail Sprite " + i });
        Button("BackButton", lootPanel);
        loot.subShopPanel = lootPanel.gameObject;
        loot.RatePanel = Make("RatePanel", canvas);
        // The loot manager gets the very objects the game manager holds, not copies.
        loot.FinishLine = game.FinishLine;
        loot.FinishLineBuildings = game.FinishLineBuildings;
        loot.canvas = game.canvas;
        loot.GamePanel = game.GamePanel;
        loot.EndPanel = game.EndPanel;

        ShopManager shop = Make("ShopManager", null).AddComponent<ShopManager>();
        Button("ShopButton", canvas);
        shop.ShopPanel = shopPanel.gameObject;
        shop.ShopCurrentCamera = Make("ShopCamera", null, 100, 1, -4);
        shop.player = player;
        shop.players = previewModels;
        shop.Breclets = bracelets;
        shop.outfitbutton = Tab("OutfitsButton", shopPanel);
        shop.trailbutton = Tab("TrailsButton", shopPanel);
        // Skin 0 to 5 and Trail 0 to 5 are the names that Program's skin and trail commands press.
        shop.Buttons = Many(Skins, i => Button("Skin " + i, shopPanel));
        shop.TrailsButtons = Many(Skins, i => Button("Trail " + i, shopPanel));
        Button("RateButton", shopPanel);
        shop.selectcolor = new Color(1, 0.8f, 0, 1);
        shop.unselectcolor = new Color(1, 1, 1, 1);
        shop.selecticoncolor = new Color(0, 0, 0, 1);
        shop.unselecticoncolor = new Color(0.5f, 0.5f, 0.5f, 1);

        // Hidden last, after every field is set. Since waking waits for the end of the build, this
        // is the same as hiding them at creation. At the start the canvas shows only GamePanel,
        // its contents and ShopButton.
        endPanel.gameObject.SetActive(false);
        winPanel.gameObject.SetActive(false);
        losePanel.gameObject.SetActive(false);
        lootPanel.gameObject.SetActive(false);
        shopPanel.gameObject.SetActive(false);
        complete.SetActive(false);
        loot.RatePanel.SetActive(false);
    }

    // A run of rooftops, each given as the gap before it, its length and the height of its roof; fog lies under them all.
    static GameObject Pattern(string name, Transform parent, params float[] rooftops)
    {
        GameObject pattern = Make(name, parent);
        GameObject respawn = Make("Respawn", pattern.transform);
        respawn.tag = "Respawn";
        GameObject spawns = Make("Spawns", pattern.transform);
        // z walks along the course: each triple adds its gap, places the roof, then adds its
        // length. height keeps the last roof's value for END.
        float z = 0, height = 0;
        for (int i = 0; i < rooftops.Length; i += 3)
        {
            z += rooftops[i];
            height = rooftops[i + 2];
            // The box is 10 high and centred 5 below the roof height, so its top is the roof. Roof
            // 2 of Pattern 1 gets centre (0, -3.5, 60.5) and size 16 x 10 x 25.
            Box("Building " + i / 3, pattern.transform, new Vector3(0, height - 5, z + rooftops[i + 1] / 2), new Vector3(16, 10, rooftops[i + 1]));
            // A point 1 above the roof and 1 into it is made twice, once under Respawn and once
            // under Spawns, at the same place.
            Make("Point " + i / 3, respawn.transform, 0, height + 1, z + 1);
            Make("Point " + i / 3, spawns.transform, 0, height + 1, z + 1);
            z += rooftops[i + 1];
        }
        // The fog runs the whole pattern length, z 0 to 73 for Pattern 1, 8 below the origin.
        Box("VerticalFog", pattern.transform, new Vector3(0, -8, z / 2), new Vector3(60, 2, z));
        // END lies 5 short of the last roof's far end, at that roof's height.
        Make("END", pattern.transform, 0, height, z - 5);
        Transform blocks = Make("Blocks", pattern.transform).transform;
        for (int i = 0; i < 2; i++)
        {
            // Block 0's Marker sits at (-3, 2.5, 6) and Block 1's at (3, 2.5, 9).
            Make("Marker", Make("Block " + i, blocks).transform, i * 6 - 3, 2.5f, 6 + 3 * i);
        }
        return pattern;
    }

    static GameObject Rival(string name, Transform parent, float x, float z, GameObject[] models)
    {
        // Rivals start at height 0.5 like the player. Body is made first with Crown as its first
        // child, which the screen printout relies on.
        GameObject rival = Make(name, parent, x, 0.5f, z);
        Runner(rival).AddComponent<Enemy>().Speed = RivalSpeed;
        Transform body = Make("Body", rival.transform).transform;
        Make("Crown", body).SetActive(false);
        Make("EnemyChange", body).AddComponent<EnemyChange>().Enemies = models;
        Make("Shadow", rival.transform);
        Transform label = Make("Label", rival.transform).transform;
        // The Place and Name texts under Label are what the screen printout groups into one line
        // per rival.
        Label("Place", label, "");
        Label("Name", label, "");
        return rival;
    }

    static GameObject Runner(GameObject runner)
    {
        // Every runner, player or rival, gets layer 8, a Rigidbody and a 0.6 x 1 x 0.6 box
        // collider.
        runner.layer = 8;
        Rigidbody body = runner.AddComponent<Rigidbody>();
        body.mass = RunnerMass;
        body.drag = RunnerDrag;
        runner.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1, 0.6f);
        return runner;
    }

    // A character with the mixamo hand bones that the bracelets are put on.
    static GameObject Model(string name, Transform parent)
    {
        GameObject model = Make(name, parent);
        model.AddComponent<Animator>();
        Transform spine = model.transform;
        // The spine is a chain, each bone the child of the one before: Hips, Spine, Spine1,
        // Spine2.
        foreach (string bone in new[] { "Hips", "Spine", "Spine1", "Spine2" })
        {
            spine = Make("mixamorig:" + bone, spine).transform;
        }
        foreach (string side in new[] { "Left", "Right" })
        {
            Transform bone = spine;
            foreach (string part in new[] { "Shoulder", "Arm", "ForeArm", "Hand" })
            {
                bone = Make("mixamorig:" + side + part, bone).transform;
            }
        }
        return model;
    }

    static GameObject LootBox(string name, Transform parent)
    {
        // The children come in order: Chest, Coins (with a CanvasGroup and a Price text), Skin and
        // Trail. All but Chest start hidden.
        GameObject box = Button(name, parent);
        Make("Chest", box.transform).AddComponent<Animator>();
        GameObject coins = Make("Coins", box.transform);
        coins.AddComponent<Animator>();
        coins.AddComponent<CanvasGroup>();
        Label("Price", coins.transform, "");
        coins.SetActive(false);
        Make("Skin", box.transform).AddComponent<Image>().gameObject.SetActive(false);
        GameObject trail = Make("Trail", box.transform);
        trail.AddComponent<Image>();
        trail.AddComponent<Animator>();
        trail.SetActive(false);
        return box;
    }

    // A key of the win panel: an Animator, and the key (child 1) and its glow (child 2) that light up when it is won.
    static GameObject Slot(string name, Transform parent)
    {
        GameObject slot = Make(name, parent);
        slot.AddComponent<Animator>();
        Make(name + " slot", slot.transform);
        Make(name + " key", slot.transform).AddComponent<Image>().gameObject.SetActive(false);
        Make(name + " glow", slot.transform).SetActive(false);
        return slot;
    }

    static GameObject Tab(string name, Transform parent)
    {
        GameObject tab = Button(name, parent);
        // The icon is an Image on a child object, beside the button's own Image.
        Make("Icon", tab.transform).AddComponent<Image>();
        return tab;
    }

    static GameObject Button(string name, Transform parent)
    {
        GameObject button = Make(name, parent);
        // The Image goes first, so Button.image finds it. Having no Text, the object prints as a
        // button.
        button.AddComponent<Image>();
        button.AddComponent<Button>();
        return button;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static BoxCollider Box(string name, Transform parent, Vector3 center, Vector3 size, bool trigger = false)
    {
        // The collider keeps its default centre at the object, so the object itself is placed at
        // the box centre.
        BoxCollider box = Make(name, parent, center.x, center.y, center.z).AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // With false the local values are kept. With a null parent the object is a root and x, y,
        // z are world coordinates.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T[] Many<T>(int count, Func<int, T> make)
    {
        T[] items = new T[count];
        // make runs in index order from 0 to count - 1, so objects are created, and named, in that
        // order.
        for (int i = 0; i < count; i++)
        {
            items[i] = make(i);
        }
        return items;
    }
}

// The splash animation: its event at the end, after a second, calls Splash.OnFinished.
public class SplashAnimation : MonoBehaviour
{
    /// <summary>
    /// Seconds of game time added up since this script's first Update.
    /// </summary>
    float played;

    void Update()
    {
        played += Time.deltaTime;
        // True only on the frame where played crosses 1, about the 50th at 0.02 a frame. At a time
        // scale of 0, played never grows and OnFinished is never called.
        if (played >= 1 && played - Time.deltaTime < 1)
        {
            GetComponent<Splash>().OnFinished();
        }
    }
}
