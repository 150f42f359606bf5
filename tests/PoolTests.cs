/*
 * Exercises two pooling layers: named prefab and object pools in PoolManagerUtils, and
 * CacheObjects, which hands out pooled instances and keeps use counts for cached assets. Pushing
 * an object deactivates it and makes it the next one popped. Destroying pools only takes effect
 * after a frame. Each test destroys or clears what it creates, so that later tests in the Game
 * collection start without its pools.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Game;

[Collection("Game")]
public class PoolTests
{
    [Fact]
    public void PoolsHandOutReuseAndTakeBackObjects()
    {
        var prefab = new GameObject("PoolTestCell");
        // The pool is sized for two objects. The third pop hands back first again even though it
        // was never pushed back.
        PoolManagerUtils.CreatePrefabPool("PoolTestCell", prefab, false, 2);
        Assert.True(PoolManagerUtils.HasPool("PoolTestCell"));
        var first = PoolManagerUtils.PopPrefab("PoolTestCell");
        var second = PoolManagerUtils.PopPrefab("PoolTestCell");
        Assert.NotSame(first, second);
        Assert.Equal(2, PoolManagerUtils.GetPools("PoolTestCell").Count);
        Assert.Same(first, PoolManagerUtils.PopPrefab("PoolTestCell"));
        // A pushed object is deactivated and is the next one popped.
        PoolManagerUtils.PushPrefab("PoolTestCell", second);
        Assert.False(second.activeSelf);
        Assert.Same(second, PoolManagerUtils.PopPrefab("PoolTestCell"));
        // Removal only shows after a frame, which is why Wait(0) comes before HasPool is checked.
        PoolManagerUtils.DestoryPools("PoolTestCell");
        Wait(0);
        Assert.False(PoolManagerUtils.HasPool("PoolTestCell"));

        PoolManagerUtils.CreateObjectPools<List<int>>(PoolManagerUtils.PoolKey.ImageRoot, true);
        var list = PoolManagerUtils.PopObject<List<int>>(PoolManagerUtils.PoolKey.ImageRoot);
        PoolManagerUtils.PushObject(PoolManagerUtils.PoolKey.ImageRoot, list);
        Assert.Same(list, PoolManagerUtils.PopObject<List<int>>(PoolManagerUtils.PoolKey.ImageRoot));
        // Popping with a type the pool was not made for gives null rather than an exception.
        Assert.Null(PoolManagerUtils.PopObject<string>(PoolManagerUtils.PoolKey.ImageRoot));
        // ResetPools drops the object pool entirely, so GetPools returns null.
        PoolManagerUtils.ResetPools();
        Assert.Null(PoolManagerUtils.GetPools<List<int>>(PoolManagerUtils.PoolKey.ImageRoot));

        prefab = new GameObject("DynamicCell");
        PoolManagerUtils.InitDynamicUnitPool();
        // InstantiateWithPool activates the copy at the given position. After DestoryPoolObject,
        // the same instance comes back for that prefab.
        var unit = (GameObject)CacheObjects.InstantiateWithPool(prefab, new Vector3(1, 2, 0));
        Assert.True(unit.activeInHierarchy);
        Assert.Equal(new Vector3(1, 2, 0), unit.transform.position);
        CacheObjects.DestoryPoolObject(unit);
        Assert.False(unit.activeSelf);
        Assert.Same(unit, CacheObjects.InstantiateWithPool(prefab));
        PoolManagerUtils.ClearDynamicUnitPool();
        // After ClearDynamicUnitPool, the named overload still creates an instance at the given
        // position.
        var named = (GameObject)CacheObjects.InstantiateWithPool("NamedCell", prefab, new Vector3(3, 4, 0), Quaternion.identity);
        Assert.Equal(new Vector3(3, 4, 0), named.transform.position);
        UnityEngine.Object.Destroy(prefab);
        Wait(0);
    }

    [Fact]
    public void CacheCountsUsesAndReleasesAtZero()
    {
        var asset = new GameObject("CachedAsset");
        asset.SetActive(false);
        // Pushing the same asset twice succeeds both times but keeps its use count at 1.
        Assert.True(CacheObjects.PushCache("CachedAsset", asset));
        Assert.True(CacheObjects.PushCache("CachedAsset", asset));
        Assert.Equal(1, CacheObjects.GetObjectCacheInfo("CachedAsset").UseTimes);
        // A TextAsset pushed under the key Text is refused.
        Assert.False(CacheObjects.PushCache("Text", new TextAsset()));

        // Instantiate returns an active copy of the inactive cached asset without raising the use
        // count. Destroying the copy frees the entry after a frame.
        var copy = (GameObject)CacheObjects.Instantiate(asset);
        Assert.True(copy.activeSelf);
        Assert.Equal(1, CacheObjects.GetObjectCacheInfo("CachedAsset").UseTimes);
        CacheObjects.DestoryObject(copy);
        Wait(0);
        Assert.True(copy == null);
        Assert.Null(CacheObjects.GetObjectCacheInfo("CachedAsset"));

        // PopCache with true leaves a forever-cached asset in place. It is found under the key
        // forever, not under the Forever name passed in.
        CacheObjects.PushForeverCache("Forever", asset);
        CacheObjects.PopCache(asset, true);
        Assert.Same(asset, CacheObjects.GetObjectCacheInfo("forever").o);
        Assert.Null(CacheObjects.GetObjectCacheInfo("Forever"));
    }
}
