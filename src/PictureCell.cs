using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gallery cell: the picture's name, and whether it is locked. Its button calls OnClick.
/// </summary>
public class PictureCell : MonoBehaviour
{
    private string imageID;

    private void ScrollCellIndex(int index)
    {
        MainPanel mainPanel = UIManager.GetPanelScript<MainPanel>();
        imageID = transform.parent == mainPanel.loopScroll2.content ? mainPanel.ownedImages[index] : mainPanel.leftImages[index];
        gameObject.FindChild<Text>("Name").text = imageID;
        gameObject.FindChild("Lock").SetActive(Player.main.lockImage.Contains(imageID));
    }

    public void OnClick()
    {
        UIManager.GetPanelScript<MainPanel>().OpenImage(imageID);
    }
}
