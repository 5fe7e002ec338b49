using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RaceTests
{
    [Fact]
    public void SplashEndsInTheGameScene()
    {
        Scenes.Register();
        EngineLoop.Reset();
        SceneManager.LoadScene(0);
        EngineLoop.Run(0.5f);
        Assert.Equal(0, EngineLoop.activeScene);
        EngineLoop.Run(0.6f);
        Assert.Equal(1, EngineLoop.activeScene);
        Assert.False(Play.Shown("Splash"));
        Assert.Equal("01", Play.Text("StageText"));
    }

    [Fact]
    public void AndroidBridgeTellsTheActivityAndQuits()
    {
        Play.Start(true);
        Assert.Equal(new[] { "GameStart", "ContactUsControl" }, GameActivity.calls);
        Assert.True(Play.Shown("ContactUsButton"));
        GameObject bridge = GameObject.Find("AndroidInterface");
        Play.Game.Restart();
        EngineLoop.Frame();
        Assert.Same(bridge, GameObject.Find("AndroidInterface"));
        Play.Press("key", "escape");
        Assert.False(EngineLoop.running);
        Assert.Equal("Quit", GameActivity.calls.Last());

        Play.Start();
        Assert.False(Play.Shown("ContactUsButton"));
        Play.Press("key", "backspace");
        Assert.False(EngineLoop.running);
    }

    [Fact]
    public void StageAndCoinsShowTheSavedLevel()
    {
        Play.Start(("LevelNo", 9), ("Coins", 40));
        Assert.Equal("09", Play.Text("StageText"));
        Assert.Equal("40", Play.Text("CoinsText"));
        Play.Start(("LevelNo", 12));
        Assert.Equal("12", Play.Text("StageText"));
    }

    [Fact]
    public void PatternsAreBuiltPerLevelAndAgainAfterALoss()
    {
        Assert.Equal(new[] { "Pattern 0" }, Built(1));
        Assert.False(Play.Shown("Enemies"));
        Assert.Equal(new[] { "Pattern 1" }, Built(2));
        Assert.False(Play.Shown("ChasedEnemies"));
        Assert.Equal(2, Built(5).Length);
        Assert.Equal(3, Built(10).Length);
        string[] eleven = Built(11);
        Assert.Equal(2, eleven.Length);
        Assert.DoesNotContain(eleven, name => name == "Pattern 0" || name == "Pattern 1");

        GameManager.LostLevel = true;
        Play.Game.Restart();
        EngineLoop.Frame();
        Assert.Equal(eleven, Chain());
    }

    static string[] Built(int level)
    {
        Play.Start(("LevelNo", level));
        return Chain();
    }

    // The patterns from PatternPosition on, each under the END of the one before; the finish line is at the last END.
    static string[] Chain()
    {
        List<string> names = new List<string>();
        Transform at = GameObject.Find("PatternPosition").transform;
        while (at.childCount > 0)
        {
            Transform pattern = at.GetChild(at.childCount - 1);
            names.Add(pattern.name.Replace("(Clone)", ""));
            at = pattern.Find("END");
        }
        Assert.Equal(at.position, Play.Game.FinishLine.transform.position);
        return names.ToArray();
    }

    [Fact]
    public void NobodyMovesBeforePlay()
    {
        Play.Start(("LevelNo", 3));
        Transform rival = Play.Runner("Rival 1");
        Vector3 playerAt = Play.Player.position, rivalAt = rival.position;
        EngineLoop.Run(2);
        Assert.Equal(playerAt, Play.Player.position);
        Assert.Equal(rivalAt, rival.position);
        Play.Press("play");
        Assert.True(Play.Player.position.z > playerAt.z + 2);
        Assert.True(rival.position.z > rivalAt.z + 2);
        Assert.Equal(2, Play.Player.Find("Body").GetChild(1).GetComponent<Animator>().GetFloat("Move"));
        Assert.Equal(2, rival.Find("Body").GetChild(1).GetComponent<Animator>().GetFloat("Move"));
    }

    [Fact]
    public void PlayerJumpsClimbsRunsAlongAWallAndSpeedsUp()
    {
        Play.Start();
        Play.Press("play");
        Play.Race(30);
        Assert.True(Play.Shown("WinPanel"));
        Assert.True(Play.Player.position.z > 50);

        Play.Start(("LevelNo", 2));
        Play.Press("play");
        Player player = Object.FindObjectOfType<Player>();
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 1500 && Time.timeScale > 0; i++)
        {
            EngineLoop.Frame();
            Animator animator = player.player.GetComponent<Animator>();
            seen.UnionWith(new[] { "Wall Run R", "Climb", "On Air" }.Where(animator.GetBool));
        }
        Assert.Equal(new[] { "Climb", "On Air", "Wall Run R" }, seen.OrderBy(state => state));
        Assert.True(player.Speedup.isPlaying);
        Assert.True(player.player.GetComponent<Animator>().GetFloat("Move") >= 3);
        Assert.True(Play.Shown("WinPanel"));
    }

    [Fact]
    public void FogSendsThePlayerToTheNearestRespawn()
    {
        Play.Start();
        Play.Press("play");
        Play.Player.position = new Vector3(0, -6, 31.5f);
        EngineLoop.Frame();
        Assert.True(Vector3.Distance(new Vector3(0, 1, 34), Play.Player.position) < 0.5f);

        // Mid-jump, over the fog's last metre beside the last roof, where nothing lies ahead below.
        Player player = Object.FindObjectOfType<Player>();
        for (int i = 0; i < 500 && !player.player.GetComponent<Animator>().GetBool("On Air"); i++)
        {
            EngineLoop.Frame();
        }
        Play.Player.position = new Vector3(12, -5.8f, Play.Game.FinishLine.transform.position.z + 4.5f);
        EngineLoop.Frame();
        Assert.True(Play.Player.position.y > 0);
    }

    [Fact]
    public void BillboardSpeedsThePlayerUp()
    {
        Play.Start();
        Play.Press("play");
        Player player = Object.FindObjectOfType<Player>();
        GameObject billboard = new GameObject("billboard_mesh");
        billboard.transform.SetParent(GameObject.Find("PatternPosition").transform, false);
        billboard.transform.position = Play.Player.position + new Vector3(0, 0, 3);
        BoxCollider box = billboard.AddComponent<BoxCollider>();
        box.size = new Vector3(16, 4, 1);
        box.isTrigger = true;
        EngineLoop.Run(1);
        Assert.True(player.Speedup.isPlaying);
        Assert.Equal(3, player.player.GetComponent<Animator>().GetFloat("Move"));
    }

    [Fact]
    public void ChosenSkinAndBraceletsArePutOn()
    {
        Play.Start(("Selected", 2), ("Selectedbrec", 1));
        Play.Press("play");
        Transform model = Play.Player.Find("Body").GetChild(1);
        Assert.Equal("Skin 2(Clone)", model.name);
        Assert.Equal(2, Play.Player.Find("Body").childCount);
        Player player = Object.FindObjectOfType<Player>();
        Assert.Equal("Bracelet 1(Clone)", player.lefthand.transform.GetChild(0).name);
        Assert.Equal("Bracelet 1(Clone)", player.righthand.transform.GetChild(0).name);
    }

    [Fact]
    public void RivalsTakeAModelRunAndComeBackFromTheFog()
    {
        Play.Start(("LevelNo", 3));
        EngineLoop.Run(0.4f);
        Transform chased = Play.Runner("Chased Rival 2");
        Transform marker = GameObject.Find("Blocks").transform.GetChild(1).GetChild(0);
        Assert.Equal(marker.position.x, chased.position.x);
        Assert.True(System.Math.Abs(marker.position.z - chased.position.z) < 1);
        Enemy[] rivals = Object.FindObjectsOfType<Enemy>();
        Assert.Equal(5, rivals.Length);
        foreach (Enemy rival in rivals)
        {
            Assert.StartsWith("Rival Model", rival.transform.Find("Body").GetChild(1).name);
            Assert.Equal(Scenes.RivalSpeed + 12, rival.Speed);
        }
        Play.Press("play");
        Transform rival1 = Play.Runner("Rival 1");
        Transform spawns = GameObject.Find("Spawns").transform;
        rival1.position = new Vector3(spawns.GetChild(1).position.x, -6, spawns.GetChild(1).position.z - 2);
        EngineLoop.Frame();
        Assert.True(Vector3.Distance(spawns.GetChild(1).position, rival1.position) < 0.5f);
        rival1.position = new Vector3(12, -3, Play.Game.FinishLine.transform.position.z + 4.5f);
        rival1.GetComponent<Rigidbody>().velocity = Vector3.zero;
        EngineLoop.Run(3);
        Assert.True(rival1.position.y > 0);
    }

    [Fact]
    public void PlacesCrownAndARivalThatFinishedFirst()
    {
        Play.Start(("LevelNo", 3));
        EngineLoop.Run(0.4f);
        foreach (Enemy rival in Object.FindObjectsOfType<Enemy>())
        {
            rival.enabled = false;
        }
        string[] order = { "Rival 2", "Player", "Chased Rival 1", "Rival 3", "Chased Rival 2", "Rival 1" };
        for (int i = 0; i < order.Length; i++)
        {
            Play.Runner(order[i]).position = new Vector3(0, 0.5f, 40 - 5 * i);
        }
        EngineLoop.Run(1);
        string[] places = { "1 ST", "2 ND", "3 RD", "4 TH", "5 TH", "6 TH" };
        for (int i = 0; i < order.Length; i++)
        {
            Transform runner = Play.Runner(order[i]);
            Assert.Equal(places[i], runner == Play.Player ? Play.Text("Place") : Play.Place(runner));
            Assert.Equal(i == 0, Play.Crowned(runner));
        }

        Play.Cross(Play.Runner("Rival 2"));
        Assert.Equal(1, GameManager.PositionsLost);
        Assert.Null(Play.Runner("Rival 2").GetComponent<Enemy>());
        Play.Cross(Play.Player);
        Assert.Equal("ND", Play.Text("ThText"));
        Assert.True(Play.Shown("LosePanel"));
        Assert.False(Play.Shown("WinPanel"));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelNo"));
        Assert.True(GameManager.LostLevel);
    }

    [Fact]
    public void RivalsCarryDifferentNamesDrawnAtEachStart()
    {
        string[] first = Names(), second = Names();
        Assert.Equal(3, first.Distinct().Count());
        Assert.All(first, name => Assert.Matches("^[A-ZÍÁ]+$", name));
        Assert.NotEqual(first, second);
    }

    static string[] Names()
    {
        Play.Start(("LevelNo", 3));
        return new[] { "Rival 1", "Rival 2", "Rival 3" }.Select(r => Play.Runner(r).Find("Label/Name").GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void ProgressBarAndCameraFollowThePlayer()
    {
        Play.Start();
        Play.Press("play");
        Image progress = GameObject.Find("ProgressBar").GetComponent<Image>();
        float early = progress.fillAmount;
        EngineLoop.Run(3);
        Assert.True(early > 0 && progress.fillAmount > early && progress.fillAmount < 1);
        Transform rig = GameObject.Find("CameraRig").transform;
        Assert.True(Vector3.Distance(rig.position, Play.Player.position + new Vector3(0, 4.5f, -7)) < 2);
    }

    [Fact]
    public void WinAddsALevelAndAKey()
    {
        Play.Start();
        Play.Press("play");
        Play.Cross(Play.Player);
        Assert.Equal(0, Time.timeScale);
        Assert.False(Play.Shown("GamePanel"));
        Assert.Equal("关卡 1/100", Play.Text("StageCompleteText"));
        Assert.Equal(" 1", Play.Text("PositionText"));
        Assert.Equal("ST", Play.Text("ThText"));
        Assert.True(Play.Shown("WinPanel") && Play.Shown("WinKey 0 key") && !Play.Shown("WinKey 1 key"));
        Assert.Equal(2, PlayerPrefs.GetInt("LevelNo"));
        Assert.Equal(1, PlayerPrefs.GetInt("Keys"));
        Assert.Equal("GameFinish", GameActivity.calls.Last());
    }

    [Fact]
    public void KeysCycleAndTheThirdOpensTheChest()
    {
        Play.Start();
        for (int win = 1; win <= 3; win++)
        {
            Play.Press("play");
            Play.Cross(Play.Player);
            Assert.Equal(win % 3, PlayerPrefs.GetInt("Keys"));
            Assert.Equal(win == 3, Play.Shown("LootButton"));
            Assert.Equal(win != 3, Play.Shown("ContinueButton"));
            Assert.Equal(win == 3, Play.Shown("ChestBox open"));
            Assert.True(Play.Shown("WinKey " + (win - 1) + " key"));
            if (win < 3)
            {
                Play.Press("restart");
            }
        }
        Play.Press("loot");
        Assert.True(Play.Shown("LootPanel"));

        Play.Start(("LevelNo", 101));
        Assert.False(Play.Shown("PlayButton"));
        Assert.True(Play.Shown("GameCompletePanel"));
    }

    [Fact]
    public void ContinueLoadsTheNextLevel()
    {
        Play.Start();
        GameManager first = Play.Game;
        Play.Press("play");
        Play.Cross(Play.Player);
        Play.Press("restart");
        Assert.NotSame(first, Play.Game);
        Assert.Equal("02", Play.Text("StageText"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SkipAfterAnAdGoesUpALevel()
    {
        Play.Start(("LevelNo", 3));
        EngineLoop.Run(0.4f);
        Play.Cross(Play.Runner("Rival 1"));
        Play.Cross(Play.Player);
        Play.Press("skip");
        Assert.Contains("PlayAd", GameActivity.calls);
        Assert.Equal(4, PlayerPrefs.GetInt("LevelNo"));
        Assert.False(GameManager.LostLevel);
        Assert.Equal("04", Play.Text("StageText"));
    }
}
