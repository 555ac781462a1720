// Stand-in for NGUI's label, sprite and button widgets. There is no renderer: a label keeps its
// text, a sprite its name; a button sends its message to its target when the host clicks it.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UISprite : MonoBehaviour
{
    public string spriteName = "";
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public GameObject target;
    public string functionName;

    /// <summary>The host's click: a disabled or hidden button sends nothing.</summary>
    public bool Click()
    {
        if (!isEnabled || !gameObject.activeInHierarchy) return false;
        target.SendMessage(functionName);
        return true;
    }
}
