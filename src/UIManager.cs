/*
 * Keeps at most one panel per panel type, cached by type. CreatePanel returns the cached panel, or
 * instantiates the prefab under UIRoot, adds the script and runs Init; it then opens the panel if
 * asked. HidePanel closes and deactivates a panel, and only destroy-on-hide panels also leave the
 * cache and topPanels. GetPanelLayer and GetTopPanelIndex give a panel's sorting layer and its
 * place among the top panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One panel per type, made from UIPrefab/&lt;type name&gt; under the UI root.
/// </summary>
public static class UIManager
{
    public static Camera uiCamera;

    public static List<PanelLogic> topPanels = new List<PanelLogic>();

    private static Dictionary<Type, PanelLogic> panels = new Dictionary<Type, PanelLogic>();

    public static T CreatePanel<T>(bool open, params object[] args) where T : PanelLogic
    {
        T panel = GetPanelScript<T>();
        if (panel == null)
        {
            // The path is ResourceDefine.UIPath plus the type name, for example MainPanel.
            // GameObject.Find needs UIRoot to be active.
            GameObject prefab = Resources.Load(ResourceDefine.UIPath + typeof(T).Name) as GameObject;
            GameObject go = GameObject.Instantiate(prefab, GameObject.Find("UIRoot").transform, false);
            panel = go.AddComponent<T>();
            // The panel is registered before Init, so GetPanelScript already finds it while it
            // initialises.
            panels[typeof(T)] = panel;
            panel.Init(typeof(T).Name);
        }
        if (open)
        {
            // Open runs on every call with open set to true, also for a panel that already exists,
            // and gets that call's args.
            panel.Open(args);
        }
        return panel;
    }

    public static T GetPanelScript<T>() where T : PanelLogic
    {
        PanelLogic panel;
        if (panels.TryGetValue(typeof(T), out panel))
        {
            return panel as T;
        }
        return null;
    }

    public static bool HasPanel<T>() where T : PanelLogic
    {
        return GetPanelScript<T>() != null;
    }

    /// <summary>
    /// A panel marked bDestoryOnHide is forgotten and destroyed, so the next CreatePanel makes a
    /// fresh one.
    /// </summary>
    public static void HidePanel(PanelLogic panel)
    {
        panel.Close();
        panel.gameObject.SetActive(false);
        if (panel.bDestoryOnHide)
        {
            // Removed under its runtime type, which is the T that CreatePanel used as the key.
            panels.Remove(panel.GetType());
            topPanels.Remove(panel);
            GameObject.Destroy(panel.gameObject);
        }
    }

    public static UILayer GetPanelLayer(PanelLogic panel)
    {
        // These three panel types sit on the Top layer, and every other panel is Normal.
        if (panel is SystemText || panel is MarkPanel || panel is GuidePanel)
        {
            return UILayer.Top;
        }
        return UILayer.Normal;
    }

    public static int GetTopPanelIndex(PanelLogic panel)
    {
        // Returns -1 when the panel is not among the top panels.
        return topPanels.IndexOf(panel);
    }

    public static void OnPanelOpenFunc(PanelLogic panel)
    {
        panel.UpdateUIFlag();
    }
}
