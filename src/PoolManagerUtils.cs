/*
 * Manages two kinds of pools: named SpawnPools of prefab instances stored in the global
 * PoolManager.Pools dictionary, and typed class-object pools stored in mPools by PoolKey. Init
 * must run before any prefab pool is created. It builds the persistent PoolManager root, under
 * which CreateSpawnPools parents each new pool, and fills in the per-key instance limits. Prefab
 * pools are created with CreatePrefabPool, filled and drained with PopPrefab and PushPrefab, and
 * removed with DestoryPools. A separate dynamic unit pool under the DynamicUnitPool object serves
 * CacheObjects; ClearDynamicUnitPool replaces it rather than emptying it.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;
using System;

public class PoolManagerUtils
{ 
    #region Static
    public static GameObject poolmanager = null;
    /// <summary>
    /// Shared pool used by CacheObjects.InstantiateWithPool and DestoryPoolObject. It stays null
    /// until InitDynamicUnitPool or ClearDynamicUnitPool creates it.
    /// </summary>
    public static SpawnPool dynamicUnitPool;
    /// <summary>
    /// Root GameObject of each pool made by CreateSpawnPools, keyed by pool name. PushPrefab only
    /// despawns into pools listed here, and DestoryPools destroys the root as well.
    /// </summary>
    public static Dictionary<string, GameObject> poolRootDic = new Dictionary<string, GameObject>();
    #endregion

    #region DataMember
    /// <summary>
    /// Created on first use of this class and kept across scene loads by Init; it parents the
    /// dynamic unit pool's group.
    /// </summary>
    private static GameObject ObjPool = new GameObject("DynamicUnitPool");
    /// <summary>
    /// Suffix for the dynamic unit pool's name. Each ClearDynamicUnitPool raises it so the
    /// replacement pool gets a fresh name.
    /// </summary>
    private static int miPoolID = 0;    
    public static Dictionary<PoolKey, Pools> mPools = new Dictionary<PoolKey, Pools>();
    /// <summary>
    /// Instance limits per key, read by CreatePrefabPool(PoolKey); keys without an entry get 40.
    /// </summary>
    public static Dictionary<PoolKey, int> m_poolLimitAmount = new Dictionary<PoolKey, int>();
    #endregion

    #region Inner Class
    public enum PoolKey
    {
        None,
        SpriRoot,
        ImageRoot,
    }
    #endregion

    #region 实现
    public static void Init()
    {        
        //创建对象池
        InitPrefabPools();
        //初始化类对象缓存池
        InitObjectPools();
    }

    #region 创建和管理对象池
    public static void InitObjectPools()
    {
    }

    /// <summary>
    /// Creates and registers an ObjectPools&lt;T&gt; for key only when GetPools&lt;T&gt; finds
    /// none. An existing entry of a different element type counts as missing and is overwritten.
    /// </summary>
    public static void CreateObjectPools<T>(PoolKey key, bool destory)
    {
        ObjectPools<T> pools = GetPools<T>(key);
        if (pools == null)
        {
            pools = new ObjectPools<T>();
            pools.Create(destory);
            if (mPools.ContainsKey(key))
                mPools[key] = pools as Pools;
            else
                mPools.Add(key, pools as Pools);
        }
    }

    /// <summary>
    /// Disposes and removes pools flagged isdestory, and removes null entries; all other pools
    /// survive. Keys are collected first because removing from a Dictionary while enumerating it
    /// throws.
    /// </summary>
    public static void ResetPools()
    {
        List<PoolKey> removekeys = new List<PoolKey>();
        foreach (var item in mPools)
        {
            if (item.Value != null)
            {
                if (item.Value.isdestory)
                {
                    item.Value.Dispose();
                    removekeys.Add(item.Key);
                }
            }
            else
            {
                removekeys.Add(item.Key);
            }
        }

        for (int i = 0; i < removekeys.Count; i++)
        {
            mPools.Remove(removekeys[i]);
        }
    }

    /// <summary>
    /// The as cast returns null when the pool under key was created for another type. In that case
    /// PopObject returns default(T) and PushObject logs a warning.
    /// </summary>
    public static ObjectPools<T> GetPools<T>(PoolKey key)
    {
        if (mPools.ContainsKey(key))
        {
            return mPools[key] as ObjectPools<T>;
        }
        return null;
    }

    public static T PopObject<T>(PoolKey key)
    {
        ObjectPools<T> pools = GetPools<T>(key);
        if (pools != null)
        {
            return pools.PopItem();
        }

        return default(T);
    }

    public static void PushObject<T>(PoolKey key, T value)
    {
        ObjectPools<T> pools = GetPools<T>(key);
        if (pools != null)
        {
            pools.PushItem(value);
        }
        else
        {
            LogSystem.LogWarningFormat("{0} pool is not found", key.ToString());
        }
    }
    #endregion

    #region 创建和管理Visible Unit资源池
    /// <summary>
    /// Each call creates a new PoolManager root. RegisterPoolLimitAmount uses Dictionary.Add, so a
    /// second Init throws on the duplicate keys.
    /// </summary>
    static void InitPrefabPools()
    {
        poolmanager = new GameObject("PoolManager");
        GameObject.DontDestroyOnLoad(poolmanager);
        GameObject.DontDestroyOnLoad(ObjPool);

        RegisterPoolLimitAmount();
    }

    static void RegisterPoolLimitAmount()
    {
        m_poolLimitAmount.Add(PoolKey.SpriRoot, 22500);
        m_poolLimitAmount.Add(PoolKey.ImageRoot, 100);
    }

    /// <summary>
    /// Pools are keyed by name, and the prefab registered here is renamed to that same name so it
    /// can be spawned by the key itself. A null prefab returns before any pool is created, and a
    /// key that already has its prefab returns without change. Instances are capped at amount, with
    /// limitFIFO set and preload taken as given.
    /// </summary>
    public static void CreatePrefabPool(string key, GameObject prefab, bool destory, int amount = 20, int preload = 0)
    {
        if (prefab == null)
        {
            return;
        }

        SpawnPool pool = GetPools(key);
        if (pool == null)
        {
            pool = CreateSpawnPools(key, destory);
        }

        // The prefabs lookup uses the key string; it matches because the prefab is renamed to key
        // further down.
        if (pool.prefabs.ContainsKey(key)) 
        { 
            return; 
        }

        prefab.transform.AttachTo(pool.group);

        PrefabPool component = new PrefabPool(prefab.transform);
        component.limitInstances = true;
        component.limitAmount = amount;
        component.limitFIFO = true;
        component.preloadAmount = preload;
        component.cullDespawned = false;
        component.cullAbove = 9;
        component.cullDelay = 0;
        component.prefab.name = key;
        pool.CreatePrefabPool(component);
    }


    /// <summary>
    /// Example: ImageRoot gets a limit of 100 and a pool named "ImageRoot", while a key with no
    /// registered limit, such as None, gets 40.
    /// </summary>
    public static void CreatePrefabPool(PoolKey key, GameObject prefab, bool destory, int preload = 0)
    {
        int iCurrMaxAmount = 40;
        if (m_poolLimitAmount.ContainsKey(key))
        {
            iCurrMaxAmount = m_poolLimitAmount[key];
        }
        CreatePrefabPool(key.ToString(), prefab, destory, iCurrMaxAmount, preload);       
    }

    /// <summary>
    /// Requires Init to have run, since the new pool is parented under poolmanager. Only pools
    /// created here get a poolRootDic entry; an existing pool with the same name is returned as is.
    /// </summary>
    static SpawnPool CreateSpawnPools(string name, bool destroy)
    {
        if (!PoolManager.Pools.ContainsKey(name))
        {
            SpawnPool pool = PoolManager.Pools.Create(name);
            pool.transform.SetParent(poolmanager.transform);
            poolRootDic.Add(name, pool.gameObject);
            pool.group.AttachTo(pool.transform);
            return pool;
        }
       
        return PoolManager.Pools[name];
    }
   
    /// <summary>
    /// Despawns every instance but keeps the pool itself.
    /// </summary>
    public static void ClearPools(PoolKey poolKey)
    {
        SpawnPool pool = null;
        if (PoolManager.Pools.TryGetValue(poolKey.ToString(), out pool))
        {
            pool.DespawnAll();
        }
    }

    public static void DestoryPools(PoolKey key)
    {
        DestoryPools(key.ToString());
    }

    /// <summary>
    /// Removes the pool from PoolManager.Pools, and destroys its root GameObject if
    /// CreateSpawnPools recorded one.
    /// </summary>
    public static void DestoryPools(string key)
    {
        PoolManager.Pools.Destroy(key);
        GameObject obj;
        if (poolRootDic.TryGetValue(key, out obj))
        {
            GameObject.Destroy(obj);
            poolRootDic.Remove(key);
        }
    }

    public static SpawnPool GetPools(PoolKey key)
    {
        return GetPools(key.ToString());
    }

    public static SpawnPool GetPools(string key)
    {
        SpawnPool pool = null;
        if (PoolManager.Pools.TryGetValue(key, out pool))
        {
            return pool;
        }
        return null;
    }

    //获取对象池对象数量
    public static int GetSize(PoolKey key)
    {
        SpawnPool pool = GetPools(key);
        if (pool != null)
        {
            return pool.Count;
        }
        return 0;
    }

    /// <summary>
    /// Converts the returned SpawnPool to bool, which is false when no pool exists under that name.
    /// </summary>
    public static bool HasPool(PoolKey key)
    {
        return GetPools(key.ToString());
    }

    public static bool HasPool(string key)
    {
        return GetPools(key) == null ? false : true;
    }

    public static GameObject PopPrefab(PoolKey key)
    {
        return PopPrefab(key.ToString());
    }

    /// <summary>
    /// Spawns by key, relying on CreatePrefabPool having named the prefab after its pool.
    /// </summary>
    public static GameObject PopPrefab(string key)
    {
        SpawnPool pool = GetPools(key);
        if (pool != null)
         {
            return pool.Spawn(key).gameObject;
        }

        return null;
    }

    public static void PushPrefab(PoolKey key, GameObject value)
    {
        PushPrefab(key.ToString(), value);
    }

    /// <summary>
    /// Despawns the object under the pool's recorded root. Pools without a poolRootDic entry, such
    /// as the dynamic unit pool, ignore the push.
    /// </summary>
    public static void PushPrefab(string key, GameObject value)
    {
        SpawnPool pool = GetPools(key);
        if (pool != null && poolRootDic.ContainsKey(key))
        {
            pool.Despawn(value.transform, poolRootDic[key].transform);
        }
    }

    #endregion
   
    #region DynamicUnitPool
    /// <summary>
    /// Creates the pool only once, and later calls return early. The first pool is named
    /// ObjectPool0, and its group is parented under the DynamicUnitPool object.
    /// </summary>
    public static void InitDynamicUnitPool()
    {
        if (dynamicUnitPool != null)
        {
            return;
        }
        
        dynamicUnitPool = PoolManager.Pools.Create("ObjectPool" + miPoolID);
        dynamicUnitPool.group.parent = ObjPool.transform;
    }

    /// <summary>
    /// Destroys the current dynamic pool, if there is one, and creates a new one under the next
    /// name; for example, ObjectPool0 is replaced by ObjectPool1.
    /// </summary>
    public static void ClearDynamicUnitPool()
    {
        if (dynamicUnitPool != null)
        {
            PoolManager.Pools.Destroy(dynamicUnitPool.poolName);
        }
        miPoolID++;
        dynamicUnitPool = PoolManager.Pools.Create("ObjectPool" + miPoolID);
        dynamicUnitPool.group.parent = ObjPool.transform;
    }
    #endregion
    #endregion
}

#region Wrap For Class Object Pool
/// <summary>
/// Base class for the typed class-object pools kept in PoolManagerUtils.mPools. isdestory marks a
/// pool for ResetPools to dispose, and the virtual members default to no-ops, 0 or null.
/// </summary>
public abstract class Pools : IDisposable
{
    public bool isdestory;

    protected Pools()
    {
    }

    public virtual int GetSize()
    {
        return 0;
    }

    public virtual void Dispose()
    { }

    public virtual void Clear()
    { }

    public virtual List<string> GetList()
    {
        return null;
    }
}
#endregion
