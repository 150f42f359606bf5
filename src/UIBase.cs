/*
 * Gives panel scripts two helpers. The first binds a button to an action behind a DOTween shake of
 * the button's scale. The second records the Image materials under a root in one list, so
 * DestoryImageMaterial can destroy them all later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Button binding with a click animation, and the Image materials a panel destroys on close.
/// </summary>
public class UIBase : MonoBehaviour
{
    public enum ButtonAniType
    {
        none,
        shake,
        scale,
    }

    private List<Material> materials = new List<Material>();

    protected void BindButton(string childName, Action action, ButtonAniType ani = ButtonAniType.scale)
    {
        BindButton(gameObject.FindChild<Button>(childName), action, ani);
    }

    protected void BindButton(Button btn, Action action, ButtonAniType ani = ButtonAniType.scale)
    {
        // The animation kind is fixed at binding time. With none, no shake plays but the action
        // still runs, right after any shake starts rather than when it ends.
        btn.onClick.AddListener(() =>
        {
            if (ani == ButtonAniType.shake)
            {
                // DOKill without complete leaves the scale where the earlier shake stopped, and
                // the new shake starts from and ends back on that scale.
                btn.transform.DOKill();
                btn.transform.DOShakeScale(0.5f, 0.2f, 10, 90);
            }
            else if (ani == ButtonAniType.scale)
            {
                btn.transform.DOKill();
                btn.transform.DOShakeScale(0.2f, 0.1f, 10, 90);
            }
            action();
        });
    }

    /// <summary>
    /// Records the materials of every Image under root, inactive ones included.
    /// </summary>
    protected void FindMaterial(Transform root)
    {
        Image[] images = root.GetComponentsInChildren<Image>(true);
        for (int i = 0; i < images.Length; i++)
        {
            if (images[i].material != null)
            {
                materials.Add(images[i].material);
            }
        }
    }

    protected void DestoryImageMaterial()
    {
        for (int i = 0; i < materials.Count; i++)
        {
            GameObject.Destroy(materials[i]);
        }
        // Clearing the list lets a later FindMaterial start afresh.
        materials.Clear();
    }
}
