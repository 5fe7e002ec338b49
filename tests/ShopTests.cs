using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    public void LootGivesCoinsOrTheNextSkinOrTrail(int bestR)
    {
        Play.Start(("BestR", bestR), ("Coins", 5));
        Play.Press("play");
        Play.Cross(Play.Player);
        Play.Press("instantloot");
        Assert.True(Play.Shown("LootPanel"));
        Assert.True(Play.Shown(bestR == 0 ? "BestSkin" : "BestTrail"));
        LevelCompleteShopManager loot = Object.FindObjectOfType<LevelCompleteShopManager>();
        int[] prices = loot.Buttons.Select(b => int.Parse(b.transform.GetChild(1).GetChild(0).GetComponent<Text>().text)).ToArray();
        int rewards = 0;
        for (int box = 0; box < 9; box++)
        {
            // Each round grants three keys, so boxes 3 and 6 need a refill before they can be
            // opened.
            if (box > 0 && box % 3 == 0)
            {
                Assert.True(Play.Shown("MoreKeysButton"));
                Play.Press("morekeys");
            }
            int coins = PlayerPrefs.GetInt("Coins");
            Play.Press("box", box.ToString());
            // Opening a box hides one key indicator, counting down: box 0 hides LootKey 2, box 1
            // hides LootKey 1, box 2 hides LootKey 0.
            Assert.False(Play.Shown("LootKey " + (2 - box % 3)));
            int gained = PlayerPrefs.GetInt("Coins") - coins;
            // No coin gain means this box held the skin or trail reward.
            if (gained == 0)
            {
                rewards++;
            }
            else
            {
                Assert.Equal(prices[box], gained);
            }
            if (box == 0)
            {
                // Selecting an already opened box must not spend a key or pay out again.
                loot.SelectButton(0);
                Assert.True(Play.Shown("LootKey 1"));
                Assert.Equal(coins + gained, PlayerPrefs.GetInt("Coins"));
            }
        }
        // Exactly one of the nine boxes gives that reward.
        Assert.Equal(1, rewards);
        Assert.Equal("" + PlayerPrefs.GetInt("Coins"), Play.Text("LootCoinsText"));
        Assert.Equal(bestR + 1, PlayerPrefs.GetFloat("BestR"));
        // With bestR 0 the reward is a skin; with bestR 1 it is a trail.
        Assert.Equal(1 - bestR, PlayerPrefs.GetInt("UnlockedCH"));
        Assert.Equal(bestR, PlayerPrefs.GetInt("UnlockedTr"));
        Assert.False(Play.Shown("MoreKeysButton"));

        Play.Press("back");
        Assert.False(Play.Shown("LootPanel"));
        Assert.True(Play.Shown("PlayButton"));
    }

    [Fact]
    public void ShopOffersWhatIsUnlockedAndPutsItOn()
    {
        Play.Start(("UnlockedCH", 2), ("UnlockedTr", 1));
        Play.Press("shop");
        Assert.True(Play.Shown("ShopPanel"));
        Assert.Equal("GameFinish", GameActivity.calls.Last());
        ShopManager shop = Object.FindObjectOfType<ShopManager>();
        // Unlocked counts are zero-based indexes, so UnlockedCH 2 enables three skins and
        // UnlockedTr 1 enables two trails.
        Assert.Equal(new[] { true, true, true, false, false, false }, shop.Buttons.Select(b => b.GetComponent<Button>().interactable));
        Assert.Equal(new[] { true, true, false, false, false, false }, shop.TrailsButtons.Select(b => b.GetComponent<Button>().interactable));

        Play.Press("skin", "2");
        Assert.Equal(2, PlayerPrefs.GetInt("Selected"));
        Assert.Equal("Skin 2(Clone)", Play.Player.Find("Body").GetChild(1).name);
        Assert.Equal(shop.players[2].transform.position.x, shop.ShopCurrentCamera.transform.position.x);
        Play.Press("trail", "1");
        Assert.Equal(1, PlayerPrefs.GetInt("Selectedbrec"));
        Assert.Equal("Bracelet 1(Clone)", Object.FindObjectOfType<Player>().lefthand.transform.GetChild(0).name);
        Transform hand = shop.players[2].transform.Find("mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/mixamorig:LeftHand");
        // The bracelet must appear on the shop model's hand exactly once.
        Assert.Equal(new[] { "Bracelet 1(Clone)" }, Enumerable.Range(0, hand.childCount).Select(i => hand.GetChild(i).name));

        Play.Press("trails");
        Assert.Equal(1.1f, shop.trailbutton.transform.localScale.x, 3);
        Assert.Equal(1f, shop.outfitbutton.transform.localScale.x, 3);
        Assert.Equal(shop.selectcolor, shop.trailbutton.GetComponent<Image>().color);
        Play.Press("outfits");
        Assert.Equal(1.1f, shop.outfitbutton.transform.localScale.x, 3);
        Assert.Equal(shop.unselectcolor, shop.trailbutton.GetComponent<Image>().color);

        Play.Press("rate", "https://play.example/rooftop-runner");
        Assert.Equal(1, PlayerPrefs.GetInt("rate"));
    }
}
