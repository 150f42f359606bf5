/*
 * Tracks loaded assets with use counts and routes instantiation and destruction either through
 * spawn pools or through plain Instantiate and Destroy. PushCache registers an asset under a name
 * with one use. Instantiate links each new instance back to that entry when its source asset is
 * cached. Destroying or despawning the instance then calls PopCache on the source, which lowers
 * the count and drops the entry when it reaches zero. Forever entries sit in a separate map, and
 * PopCache leaves them alone. The static maps are shared by every caller, so an asset must be
 * pushed before its instances are created for the link to exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CacheObjects
{
    /// <summary>
    /// Number of cache-tracked destructions between calls to Resources.UnloadUnusedAssets in
    /// DestroyCache.
    /// </summary>
    private const int DestroyMax = 450;
    #region Static
    public static Transform debuggerRoot = null;
    /// <summary>
    /// Counts destructions done by DestroyCache and wraps back to 0 when it reaches DestroyMax.
    /// </summary>
    public static int miDestroyCount = 0;

    /// <summary>
    /// Entries keyed by lowercased name that PopCache never decrements or removes; ClearAllCache
    /// does not clear this map.
    /// </summary>
    private static Dictionary<string, CacheInfo> mForeverCacheMaps = new Dictionary<string, CacheInfo>();
    /// <summary>
    /// Counted entries by name; an entry leaves this map when PopCache brings its use count to
    /// zero.
    /// </summary>
    private static DictionaryEx<string, CacheInfo> mDynamicCacheMaps = new DictionaryEx<string, CacheInfo>();
    //Cache资源查询Map
    private static Dictionary<UnityEngine.Object, CacheInfo> mCacheMaps = new Dictionary<UnityEngine.Object, CacheInfo>();
    //根据抽象班资源对应到具体实例，便于释放的时候删除Cache缓存
    private static Dictionary<UnityEngine.Object, CacheInfo> mObjToCacheMaps = new Dictionary<UnityEngine.Object, CacheInfo>();

    #region 对象池

    /// <summary>
    /// Spawns the GameObject from the shared dynamic unit pool, which must first be created by
    /// PoolManagerUtils.InitDynamicUnitPool. Non-GameObject input or a failed spawn yields null.
    /// The prefab's own localScale is copied onto the spawned transform, and the instance is
    /// activated if it is inactive.
    /// </summary>
    public static UnityEngine.Object InstantiateWithPool(UnityEngine.Object o, Vector3 postion = default(Vector3), Quaternion rotation = default(Quaternion))
    {
        if (o != null)
        {
            var original = o as GameObject;
            if (original != null)
            {
                var oriScale = original.transform.localScale;
                var trans = PoolManagerUtils.dynamicUnitPool.Spawn(original.transform, postion, rotation);
                if (trans != null)
                {
                    if (!trans.gameObject.activeInHierarchy)
                    {
                        trans.gameObject.SetActive(true);
                    }
                    trans.localScale = oriScale;
                    return trans.gameObject;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Uses a pool named poolName and creates it on first use with a limit of 20 instances and no
    /// preload. CreatePrefabPool renames the prefab to poolName, which lets PopPrefab(poolName)
    /// spawn it by that same name. Position, rotation and the prefab's scale are then applied to
    /// the popped item.
    /// </summary>
    public static UnityEngine.Object InstantiateWithPool(string poolName, UnityEngine.Object o, Vector3 postion = default(Vector3), Quaternion rotation = default(Quaternion))
    {
        if (o != null)
        {
            var original = o as GameObject;
            if (original != null)
            {
                if (!PoolManagerUtils.HasPool(poolName))
                    PoolManagerUtils.CreatePrefabPool(poolName, original, false, 20, 0);

                var oriScale = original.transform.localScale;
                var poolItem = PoolManagerUtils.PopPrefab(poolName);
                if (poolItem != null)
                {
                    poolItem.transform.position = postion;
                    poolItem.transform.rotation = rotation;
                    poolItem.transform.localScale = oriScale;
                    return poolItem;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Plain instantiation. When the source asset is in mCacheMaps, the new GameObject is mapped to
    /// the source's CacheInfo, so destroying it later calls PopCache on the source. Dictionary.Add
    /// throws if the same instance is already mapped.
    /// </summary>
    public static UnityEngine.Object Instantiate(UnityEngine.Object o, Vector3 postion = default(Vector3), Quaternion rotation = default(Quaternion))
    {
        if (o != null)
        {
            var go = UnityEngine.Object.Instantiate(o, postion, rotation) as GameObject;
            if (mCacheMaps.ContainsKey(o))
            {
                if (go != null)
                {
                    CacheInfo info = mCacheMaps[o];
                    mObjToCacheMaps.Add(go, info);

                    if (!go.activeInHierarchy)
                    {
                        go.SetActive(true);
                    }
                }
            }
            else if (go != null && !go.activeInHierarchy)
            {
                go.SetActive(true);
            }
            return go;
        }

        return null;
    }

    /// <summary>
    /// Reverses InstantiateWithPool(o). It detaches the object from any parent, drops its cache
    /// link, and then despawns it into the dynamic unit pool under that pool's transform.
    /// </summary>
    public static void DestoryPoolObject(GameObject o)
    {
        if (o != null)
        {
            ModelReset(o);
            RemoveCache(o);
            PoolManagerUtils.dynamicUnitPool.Despawn(o.transform, PoolManagerUtils.dynamicUnitPool.transform);
        }
    }

    /// <summary>
    /// If poolName has no pool, the object is destroyed instead of pooled, after the same detach
    /// and cache cleanup.
    /// </summary>
    public static void DestoryPoolObject(string poolName, GameObject o)
    {
        if (o != null)
        {
            ModelReset(o);
            RemoveCache(o);
            if (PoolManagerUtils.HasPool(poolName))
            {
                PoolManagerUtils.PushPrefab(poolName, o);
            }
            else
            {
                DestoryObject(o);
            }
        }
    }

    /// <summary>
    /// When the object is linked to a cache entry, DestroyCache destroys it; otherwise
    /// Object.Destroy does. Either way the object is destroyed once. For a GameObject, every
    /// descendant's cache link is released first. Unity destroys children along with their parent,
    /// and without this step those children would leave stale entries in mObjToCacheMaps.
    /// </summary>
    public static void DestoryObject(UnityEngine.Object go)
    {
        if (go == null)
        {
            return;
        }
        var gameobject = go as GameObject;
        if (gameobject != null)
        {
            //增加子节点卸载清除
            DestroyObjectTree(gameobject);

            if (!DestroyCache(go))
            {
                UnityEngine.Object.Destroy(go);
            }
        }
        else
        {
            if (!DestroyCache(go))
            {
                UnityEngine.Object.Destroy(go);
            }
        }
    }

    #endregion


    //Model自身置空，主要是脱离ObjectPool
    static void ModelReset(GameObject o)
    {
        if (o.transform.parent != null)
        {
            o.transform.SetParent(null);
        }
    }
    //深度遍历子对相，清除资源引用
    static void DestroyObjectTree(GameObject go)
    {
        // Walks the children from last to first. It recurses into any child that has children
        // before releasing that child's own link, so the deepest descendants are handled first.
        // The root itself is left to the caller.
        int iMaxChildCount = go.transform.childCount;
        for (int i = iMaxChildCount - 1; i >= 0; i--)
        {
            var childTransform = go.transform.GetChild(i);
            if (childTransform.childCount != 0)
            {
                DestroyObjectTree(childTransform.gameObject);
            }

            RemoveCache(childTransform.gameObject);
        }
    }

    /// <summary>
    /// Releases one instance's link. The source asset loses one use through PopCache, and the
    /// instance leaves mObjToCacheMaps. Objects with no link are ignored.
    /// </summary>
    static void RemoveCache(UnityEngine.Object go)
    {
        CacheInfo info = null;
        if (mObjToCacheMaps.ContainsKey(go))
        {
            info = mObjToCacheMaps[go];
            PopCache(info.o);
            mObjToCacheMaps.Remove(go);
        }
    }

    /// <summary>
    /// Works like RemoveCache but also destroys the object and returns true. It returns false for
    /// unlinked objects so the caller destroys them instead. Example: the 449th call leaves
    /// miDestroyCount at 449; the 450th reaches DestroyMax, resets the count to 0 and unloads
    /// unused assets.
    /// </summary>
    static bool DestroyCache(UnityEngine.Object go)
    {
        CacheInfo info = null;
        if (mObjToCacheMaps.ContainsKey(go))
        {
            info = mObjToCacheMaps[go];
            PopCache(info.o);
            mObjToCacheMaps.Remove(go);
            UnityEngine.Object.Destroy(go);
            miDestroyCount++;
            if (miDestroyCount >= DestroyMax)
            {
                miDestroyCount = 0;
                Resources.UnloadUnusedAssets();
            }
            return true;
        }

        return false;
    }


    /// <summary>
    /// The name is lowercased first, so GetObjectCacheInfo finds forever entries only when given a
    /// lowercase name. A name already held forever is ignored. Otherwise any dynamic entry with
    /// that name and any asset lookup for o are dropped, so later Instantiate calls do not link
    /// instances of o to a counted entry.
    /// </summary>
    public static void PushForeverCache(string strName, UnityEngine.Object o)
    {
        if (o == null)
        {
            return;
        }

        strName = strName.ToLower();
        if (!mForeverCacheMaps.ContainsKey(strName))
        {
            if (mDynamicCacheMaps.ContainsKey(strName))
            {
                mDynamicCacheMaps.Remove(strName);
            }

            if (mCacheMaps.ContainsKey(o))
            {
                mCacheMaps.Remove(o);
            }
            
            CacheInfo info = new CacheInfo(strName, true);
            info.o = o;
            mForeverCacheMaps.Add(strName, info);
        }
    }

    /// <summary>
    /// A dynamic entry wins over a forever entry with the same name; returns null when neither map
    /// has the name.
    /// </summary>
    public static CacheInfo GetObjectCacheInfo(string strName)
    {
        CacheInfo info;
        if (mDynamicCacheMaps.TryGetValue(strName,out info))
        {
            return info;
        }

        if (mForeverCacheMaps.TryGetValue(strName,out info))
        {
            return info;
        }

        return null;
    }

    public static bool PushCache(string strName, UnityEngine.Object o)
    {
        // Null and TextAsset inputs are refused with false. A name that is already present is only
        // logged and still returns true, leaving the existing entry and its count unchanged.
        if (o == null || o is TextAsset)
        {
            return false;
        }

        if (!mDynamicCacheMaps.ContainsKey(strName))
        {
            CacheInfo info = new CacheInfo(strName, false);
            info.o = o;
            info.AddUseTime();
            mDynamicCacheMaps[strName] = info;
            // If the same asset object is already cached under another name, the asset lookup
            // keeps the first entry, while the new name still gets its own entry.
            if (!mCacheMaps.ContainsKey(o))
            {
                mCacheMaps.Add(o, info);
            }
            else
            {
                LogSystem.Log("has the Same cache" + strName);
            }
        }
        else
        {
            LogSystem.Log("PushCache:" + strName);
        }

        return true;
    }

    /// <summary>
    /// Lowers the use count of the entry for asset o, or zeroes it when isDestroy is true, and
    /// releases the entry once the count is 0 or below. Example: after PushCache the count is 1.
    /// One PopCache brings it to 0, so o leaves mCacheMaps, the entry's object is nulled and its
    /// name leaves mDynamicCacheMaps. Unknown assets and forever entries are left untouched.
    /// </summary>
    public static void PopCache(UnityEngine.Object o, bool isDestroy = false)
    {
        if (o == null)
        {
            return;
        }

        if (mCacheMaps.ContainsKey(o))
        {
            CacheInfo info = mCacheMaps[o];
            if (info == null)
            {
                return;
            }

            // ContainsValue scans every forever entry, so this check takes time in proportion to
            // that map's size.
            if (mForeverCacheMaps.ContainsValue(info))
            {
                return;
            }

            if (isDestroy)
            {
                info.ZeroClear();
            }
            else
            {
                info.DelUseTime();
            }


            if (info.UseTimes <= 0)
            {
                // info.o is nulled inside this block, so a later release of the same entry skips
                // straight to removing the name.
                if (info.o != null)
                {
                    mCacheMaps.Remove(info.o);
                    info.o = null;
                    info.Release();
                }

                mDynamicCacheMaps.Remove(info.strFileName);
            }
        }
    }

    /// <summary>
    /// The keys are copied to a list first because PopCache removes entries from mCacheMaps, and
    /// that would break a direct enumeration of the dictionary. Each entry is force-released with
    /// isDestroy, then the three counted maps are emptied. Forever entries remain.
    /// </summary>
    public static void ClearAllCache()
    {
        List<UnityEngine.Object> list = new List<UnityEngine.Object>();
        list.AddRange(mCacheMaps.Keys);
        for (int i = 0, max = list.Count; i < max; i++)
        {
            PopCache(list[i], true);
        }

        mDynamicCacheMaps.Clear();
        mCacheMaps.Clear();
        mObjToCacheMaps.Clear();
    }

    public static void Print()
    {
        foreach (var item in mDynamicCacheMaps)
        {
            LogSystem.Log(item.Key + item.Value.UseTimes);
        }
    }

    /// <summary>
    /// Per-asset record holding the asset, the name it was cached under, and a use count. The count
    /// starts at 0, and PushCache raises it to 1.
    /// </summary>
    public class CacheInfo
    {
        public UnityEngine.Object o;
        public string strFileName = string.Empty;
        private int iUseTimes;


        public CacheInfo(string fileName, bool isForeverCache = false)
        {
            strFileName = fileName;
            iUseTimes = 0;
        }

        public int UseTimes
        {
            get
            {
                return iUseTimes;
            }
        }

        public void AddUseTime()
        {
            iUseTimes++;
        }

        public void DelUseTime()
        {
            iUseTimes--;
        }

        public void ZeroClear()
        {
            iUseTimes = 0;
        }

        public void Release()
        {
            o = null;
        }
    }
    #endregion
}
