/*
 * Registers a panel named LoadingPanel with empty init and open steps.
 */
using UnityEngine;

public class LoadingPanel : PanelLogic
{
    public LoadingPanel() : base("LoadingPanel")
    {
    }
    protected override void OnInit()
    {
    }

    protected override void OnOpen(object[] showParams)
    {
    }
}
