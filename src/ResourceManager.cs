/*
 * Synchronous wrappers over Resources.Load that invoke the callback right away, and only when an
 * asset is found.
 */
using System;
using UnityEngine;

public class ResourceManager
{
    public static void LoadGameObject(string path, Action<GameObject> callback)
    {
        GameObject gameObject = Resources.Load(path) as GameObject;
        if (gameObject != null)
        {
            callback(gameObject);
        }
    }


    public static void LoadRes(string path, Action<object[]> callback)
    {
        // A missing asset is silent: the callback does not run and nothing is reported.
        object obj = Resources.Load(path);
        if (obj != null)
        {
            callback(new object[]
            {
                obj
            });
        }
    }
}
