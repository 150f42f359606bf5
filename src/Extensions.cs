/*
 * Adds helpers for GameObject and Transform. One searches all descendants for a name, and a typed
 * form of it returns a component of the match. A third reparents a transform and can reset its
 * local position and scale.
 */
using UnityEngine;

public static class Extensions
{
    /// <summary>
    /// Depth-first search of all descendants, inactive ones included; null when none matches.
    /// </summary>
    public static GameObject FindChild(this GameObject go, string name)
    {
        Transform parent = go.transform;
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child.gameObject;
            }
            // Each child's whole subtree is searched before its next sibling, so a deep match
            // under an earlier child wins over a shallower one under a later child.
            GameObject found = child.gameObject.FindChild(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static T FindChild<T>(this GameObject go, string name) where T : Component
    {
        GameObject child = go.FindChild(name);
        if (child == null)
        {
            return null;
        }
        // Also null when the matching object has no T.
        return child.GetComponent<T>();
    }

    public static void AttachTo(this Transform t, Transform parent, bool reset = false)
    {
        t.SetParent(parent);
        if (reset)
        {
            t.localPosition = Vector3.zero;
            t.localScale = Vector3.one;
        }
    }
}
