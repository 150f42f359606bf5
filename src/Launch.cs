/*
 * Builds by hand, when started, what the game needs before any panel: an event system, a UI root
 * with its own camera, and the GameRoot prefab. It then starts sound and the pools and hands
 * OnTablesLoaded to TemplateManager. Only that callback loads the player, so Player.main exists
 * before the gallery opens and reads it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The start: creates what the game's scene held, then loads the tables and opens the gallery.
/// </summary>
public class Launch : MonoBehaviour
{
    void Start()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject uiRoot = new GameObject("UIRoot");
        (uiRoot.transform as RectTransform).sizeDelta = new Vector2(Screen.width, Screen.height);
        UIManager.uiCamera = uiRoot.AddComponent<Camera>();
        UIManager.uiCamera.cullingMask = 1 << 5; // the UI layer only
        GameObject gameRoot = Instantiate(Resources.Load("Prefabs/GameRoot") as GameObject);
        gameRoot.name = "GameRoot";
        gameRoot.GetComponent<SoundControl>().Init();
        PoolManagerUtils.Init();
        TemplateManager.Init(OnTablesLoaded);
    }

    private void OnTablesLoaded()
    {
        Player.Load();
        GameControl.Instance.InitPrefabpool();
        UIManager.CreatePanel<MainPanel>(true);
        // A missing GuidePanelClose key reads as 0 and opens the guide. Any other value skips the
        // guide and shows the check-in button instead.
        if (PlayerPrefs.GetInt("GuidePanelClose", 0) == 0)
        {
            UIManager.CreatePanel<GuidePanel>(true);
        }
        else
        {
            Sign.mInstance.SignBtnShow();
        }
    }
}
