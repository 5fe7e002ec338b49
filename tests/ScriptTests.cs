using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests
{
    [Fact]
    public void AutoDestroyRemovesItsObjectAfterItsDelay()
    {
        EngineLoop.Reset();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject spark = new GameObject("Spark");
        spark.transform.SetParent(prefabs.transform, false);
        spark.AddComponent<AutoDestroy>().delayTime = 1;
        GameObject clone = Object.Instantiate(spark, null, false);
        EngineLoop.Run(0.9f);
        Assert.True(clone);
        EngineLoop.Run(0.2f);
        Assert.False(clone);
        Assert.True(spark);
    }

    [Fact]
    public void ArrowKeysPushAndTurnTheBody()
    {
        EngineLoop.Reset();
        GameObject body = new GameObject("Body");
        body.AddComponent<Rigidbody>().useGravity = false;
        body.AddComponent<TestScript>();
        Hold(KeyCode.UpArrow, 1);
        Assert.True(body.GetComponent<Rigidbody>().velocity.z > 5);
        Hold(KeyCode.RightArrow, 1);
        Assert.True(body.transform.forward.x > 0.1f);
        Hold(KeyCode.LeftArrow, 2);
        Assert.True(body.transform.forward.x < -0.1f);
    }

    static void Hold(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        EngineLoop.Run(seconds);
        Input.SetKey(key, false);
    }

    [Fact]
    public void ShuffleKeepsTheItemsInAnotherOrder()
    {
        List<int> items = Enumerable.Range(0, 50).ToList();
        items.Shuffle();
        Assert.Equal(Enumerable.Range(0, 50), items.OrderBy(i => i));
        Assert.NotEqual(Enumerable.Range(0, 50), items);
    }

    [Fact]
    public void SingletonGivesOneInstanceForEachType()
    {
        Assert.Same(Singleton<List<int>>.Get(), Singleton<List<int>>.Get());
        Assert.NotNull(Singleton<List<string>>.Get());
    }
}
