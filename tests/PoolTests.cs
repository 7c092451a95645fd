/*
 * Builds a pool of two prefab types and checks that it hands out only idle items of the asked
 * type. A timed item goes back after its lifetime. Removing one owner's items leaves another
 * owner's alone.
 */
using UnityEngine;
using Xunit;

public class PoolTests : GameTest
{
    // The pool as MeshGen and the pickups use it: made items, typed hand-out, timed return, owner return.
    [Fact]
    public void PoolHandsOutFreeItemsOfTheTypeAndTakesThemBack()
    {
        ObjectPool pool = null;
        GameObject owner = null, other = null;
        Host.Build(() =>
        {
            pool = new GameObject("pool").AddComponent<ObjectPool>();
            owner = new GameObject("owner");
            other = new GameObject("other");
            GameObject coin = Host.Prefab(new GameObject("coin"));
            pool.items = new[]
            {
                new PoolItemClass { prefab = coin, type = 0, count = 2 },
                new PoolItemClass { prefab = coin, type = 1, count = 1, timeToLive = 1 }
            };
        });
        pool.InitPool();
        Assert.Equal(3, pool.transform.childCount);
        // GetComponentsInChildren skips inactive objects, so an empty result shows that all three
        // made items start inactive.
        Assert.Empty(pool.GetComponentsInChildren<ObjectPoolItem>());

        ObjectPoolItem a = pool.giveMe(0, owner, 0.3f), b = pool.giveMe(0, other, 0.3f);
        Assert.NotSame(a, b);
        // Type 0 has only two items, both handed out, so a third request gets null.
        Assert.Null(pool.giveMe(0, owner, 0.3f));
        ObjectPoolItem timed = pool.giveMe(1, owner, 0.3f);
        Assert.Equal(1, timed.type);
        timed.gameObject.SetActive(true);

        // getAway on a timed item keeps it active until its timeToLive has run out.
        timed.getAway();
        Assert.True(timed.isActive);
        Do("frames 60");
        Assert.False(timed.isActive);
        Assert.False(timed.gameObject.activeSelf);

        pool.removeByOwner(owner);
        Assert.False(a.isActive);
        Assert.True(b.isActive);
        Assert.Same(a, pool.giveMe(0, owner, 0.3f));
    }
}
