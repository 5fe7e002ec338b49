// Starts the game and does the engine's part: loads the splash scene, runs the frames, turns each typed command
// into the button press or key that a player would give, and prints what the screen then shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        EngineLoop.Reset();
        // LoadScene only records the build index; the first Frame then builds scene 0 and wakes
        // it.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        // Scene 0 has to request scene 1 by itself. If the game quits first, the loop ends instead
        // of spinning.
        while (EngineLoop.running && EngineLoop.activeScene != 1)
        {
            EngineLoop.Frame();
        }
        PrintScreen();
        string line;
        // Reading stops at end of input or once a frame has set running to false. Blank lines are
        // skipped without running a frame.
        while (EngineLoop.running && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            Command(line.Trim().Split(' '));
            // One more frame after each command, so that objects destroyed by the command are
            // removed at the end of this frame and the printout no longer shows them.
            EngineLoop.Frame();
            if (EngineLoop.running)
            {
                PrintScreen();
            }
        }
        Console.WriteLine("The game has closed.");
    }

    public static void Command(string[] words)
    {
        // These are looked up again for each command, because a scene load removes the previous
        // scene's objects.
        GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
        LevelCompleteShopManager loot = UnityEngine.Object.FindObjectOfType<LevelCompleteShopManager>();
        ShopManager shop = UnityEngine.Object.FindObjectOfType<ShopManager>();
        // A missing argument reads as "0", and int.TryParse leaves number at 0 when the text is
        // not an integer, so "box" and "box x" both mean box 0.
        string argument = words.Length > 1 ? words[1] : "0";
        int number;
        int.TryParse(argument, out number);
        switch (words[0])
        {
            case "play": Press("PlayButton", () => game.OffScripts(true)); break;
            // The invariant culture makes "1.5" one and a half everywhere. Run turns that into
            // Math.Round(1.5 / 0.02) = 75 frames, and an unreadable value gives 0 frames.
            case "wait": float seconds; float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds); EngineLoop.Run(seconds); break;
            // The lose panel holds RestartButton and the win panel ContinueButton. Both call
            // game.Restart, so whichever one exists is pressed.
            case "restart": Press(GameObject.Find("RestartButton") ? "RestartButton" : "ContinueButton", () => game.Restart()); break;
            case "skip": Press("SkipButton", () => game.Skip()); break;
            case "loot": Press("LootButton", () => loot.GetMyLoot()); break;
            case "instantloot": Press("InstantLootButton", () => loot.GetInstanLoot()); break;
            case "box": Press("Box " + number, () => loot.SelectButton(number)); break;
            case "morekeys": Press("MoreKeysButton", () => loot.GetThreeReward()); break;
            case "back": Press("BackButton", () => loot.Back()); break;
            case "shop": Press("ShopButton", () => shop.ShopPanelOn()); break;
            case "skin": Press("Skin " + number, () => shop.SelectCh(number)); break;
            case "trail": Press("Trail " + number, () => shop.SelectTrail(number)); break;
            case "outfits": Press("OutfitsButton", () => shop.SelectOutfits()); break;
            case "trails": Press("TrailsButton", () => shop.Selecttrails()); break;
            case "rate": Press("RateButton", () => shop.RateUs(argument)); break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(argument, true, out key))
                {
                    Console.WriteLine("no such key: " + argument);
                    break;
                }
                // The key is held through exactly one frame and released before the frame that
                // Main runs after the command.
                Input.SetKey(key, true);
                EngineLoop.Frame();
                Input.SetKey(key, false);
                break;
            default: Console.WriteLine("commands: play, wait SECONDS, restart, skip, loot, instantloot, box N, morekeys, back, shop, skin N, trail N, outfits, trails, rate URL, key NAME"); break;
        }
    }

    // A button answers only while it is on the screen and can be pressed; then the player watches it for a second.
    static void Press(string buttonName, Action onClick)
    {
        GameObject button = GameObject.Find(buttonName);
        if (!button || !button.GetComponent<Button>().interactable)
        {
            Console.WriteLine(buttonName + " is not on the screen or cannot be pressed");
            return;
        }
        // The handler is called directly in place of the button's onClick. Guard writes any
        // exception to standard error, and input keeps being read.
        EngineLoop.Guard(onClick);
        EngineLoop.Run(1);
    }

    // Each panel on a line of its own, with the texts, buttons and images on it; then the runners' labels.
    public static void PrintScreen()
    {
        Console.WriteLine("--- screen ---");
        Print(GameObject.Find("Canvas").transform, 0);
        // A runner's texts sit under its child "Label". Grouping by that child's parent gathers
        // one line per runner, such as a rival's Place and Name.
        var runners = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.transform.parent.name == "Label")
            .GroupBy(t => t.transform.parent.parent);
        foreach (var runner in runners)
        {
            // As Scenes builds runners, child 0 is the Body and the Body's child 0 is the Crown.
            // The crown is shown while that object is active.
            bool crown = runner.Key.GetChild(0).GetChild(0).gameObject.activeSelf;
            Console.WriteLine(runner.Key.name + ": " + string.Join(" ", runner.Select(t => t.text)) + (crown ? " (crown)" : ""));
        }
    }

    static void Print(Transform panel, int depth)
    {
        List<Transform> panels = new List<Transform>();
        List<string> items = new List<string>();
        Collect(panel, items, panels);
        Console.WriteLine(new string(' ', 2 * depth) + panel.name + ": " + string.Join("  ", items));
        foreach (Transform inner in panels)
        {
            Print(inner, depth + 1);
        }
    }

    /// <summary>
    /// Walks active children depth first. A child whose name ends in "Panel" is set aside for its
    /// own line and not searched here. Any other child is listed, then searched, so its items join
    /// the same line.
    /// </summary>
    static void Collect(Transform parent, List<string> items, List<Transform> panels)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform item = parent.GetChild(i);
            if (!item.gameObject.activeSelf)
            {
                continue;
            }
            if (item.name.EndsWith("Panel"))
            {
                panels.Add(item);
                continue;
            }
            Text text = item.GetComponent<Text>();
            Button button = item.GetComponent<Button>();
            Image image = item.GetComponent<Image>();
            // Text is tested before Button, and Button before Image, because every button object
            // also carries an Image.
            if (text)
            {
                items.Add(item.name + " \"" + text.text + "\"");
            }
            else if (button)
            {
                items.Add("[" + item.name + "]" + (button.interactable ? "" : " (locked)"));
            }
            else if (image)
            {
                // Only ProgressBar shows its fill: 0.374 prints 37%, and Math.Round rounds halves
                // to even, so 0.125 prints 12%.
                items.Add(item.name + (item.name == "ProgressBar" ? " " + Math.Round(image.fillAmount * 100) + "%" : "")
                    + (image.sprite ? " (" + image.sprite.name + ")" : ""));
            }
            Collect(item, items, panels);
        }
    }
}
