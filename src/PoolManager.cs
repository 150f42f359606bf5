/*
 * Holds the global SpawnPool dictionary used to create and look up pools, a debug flag, and thin
 * wrappers over a GameObject's active state.
 */
using UnityEngine;
using PathologicalGames;

public static class PoolManager
{
    public static bool bDebug = false;
    public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
}

public static class PoolManagerHelper
{
    internal static void SetActive(GameObject obj, bool state)
    {
        obj.SetActive(state);
    }

    internal static bool activeInHierarchy(GameObject obj)
    {
        return obj.activeInHierarchy;
    }
}
