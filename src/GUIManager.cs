/*
 * Owns the scene's GUIPanels and opens, closes and finds them by concrete type. Awake finds the
 * panels, moves each to the local origin and hides it, then indexes them by type. Open activates a
 * panel and puts it on top of OpenGUIPanelStack, Close hides it and removes it, and Escape
 * forwards to the topmost open panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIManager : SingletonMonoBehaviour<GUIManager>
{
	GUIPanel[] panels;
	Dictionary<System.Type , GUIPanel> panelDic;
    private List<GUIPanelBase> OpenGUIPanelStack = new List<GUIPanelBase>();

	protected override void Awake()
	{
		base.Awake();

		GetPanels();
		InitPanels();
		InitDic();
	}

	void GetPanels()
	{
		// FindObjectsOfType returns only active objects, so panels must be active when this Awake
		// runs. InitPanels then hides them.
		panels = FindObjectsOfType<GUIPanel>();
	}
	
	void InitPanels()
	{
		foreach( GUIPanel panel in panels )
		{
			panel.gameObject.transform.localPosition = Vector3.zero;
			panel.gameObject.SetActive( false );
		}
	}

	void InitDic()
	{
		panelDic = new Dictionary<System.Type, GUIPanel>();
		
		foreach( GUIPanel panel in panels )
		{
			// Two panels of the same class make Add throw, because each type maps to one panel.
			panelDic.Add( panel.GetType() , panel );
		}
	}

	public void Open<T>() where T : GUIPanel
	{
		if( panelDic.ContainsKey(typeof(T)) )
		{
			GUIPanel panel = panelDic[ typeof(T) ];
			panel.gameObject.SetActive(true);
			panel.OnOpen();
            // Removing before adding keeps one entry per panel and moves a reopened panel to the
            // top.
            OpenGUIPanelStack.Remove(panel);
            OpenGUIPanelStack.Add(panel);
		}
		else
		{
			Debug.LogError("Panel Not Found : " + typeof(T).Name);
		}
	}

	public void Close(GUIPanel _panel)
	{
		if( panelDic.ContainsKey(_panel.GetType()) )
		{
			GUIPanel panel = panelDic[ _panel.GetType() ];

			// Closing a panel that is not active is only logged, and OnClose and removal still
			// run.
			if(!panel.gameObject.activeSelf)
			{
				Debug.LogError("オープンしていないパネルをクローズしています :" + _panel.name);
			}

			panel.OnClose();
			panel.gameObject.SetActive(false);
            OpenGUIPanelStack.Remove(panel);
		}
		else
		{
			Debug.LogError("Panel Not Found : " + _panel.name);
		}
	}

	public void Close<T>() where T : GUIPanel
	{
		if( panelDic.ContainsKey(typeof(T)) )
		{
			GUIPanel panel = panelDic[ typeof(T) ];

			if(!panel.gameObject.activeSelf)
			{
				Debug.LogError("オープンしていないパネルをクローズしています :" + panel.name);
			}

			panel.OnClose();
			panel.gameObject.SetActive(false);
            OpenGUIPanelStack.Remove(panel);
		}
		else
		{
			Debug.LogError("Panel Not Found : " + typeof(T).Name);
		}
	}

	public T GetPanel<T>() where T : GUIPanel
	{
		if( panelDic.ContainsKey(typeof(T)) )
		{
			GUIPanel panel = panelDic[ typeof(T) ];
			return (T)panel;
		}
		else
		{
			Debug.LogError("Panel Not Found : " + typeof(T).Name);
			return null;
		}
	}

    void Update()
    { 
        //Escapeキー押したら、OnBackKeyDown() を呼びます
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackKeyDown();
        }
    }

    void OnBackKeyDown()
    { 
        if (OpenGUIPanelStack.Count == 0)
        {
            return;
        }

        //最後のレイヤーの BackKeyDown を呼ぶ
        OpenGUIPanelStack[OpenGUIPanelStack.Count - 1].OnBackKeyDown();
    }
}
