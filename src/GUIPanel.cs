/*
 * Lets a panel ask the GUIManager to close this panel.
 */
using UnityEngine;

[System.Serializable]
public class GUIPanel : GUIPanelBase
{
    protected void CloseSelf()
    {
        SingletonMonoBehaviour<GUIManager>.Instance.Close(this);
    }
}
