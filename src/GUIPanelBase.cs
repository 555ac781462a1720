/*
 * Virtual hooks for panel open, close, back-key and click-sound events, all empty here, for
 * subclasses such as GamePanel, ResultPanel and TitlePanel to override.
 */
using UnityEngine;

public class GUIPanelBase : MonoBehaviour
{
    public virtual void OnOpen()
    {

    }

    public virtual void OnClose()
    {

    }

	public virtual void OnBackKeyDown()
	{

	}
    protected virtual void OnClickSound()
    {
    }
}
