/*
 * Keeps a stack of open panels: the current top is paused before a new panel enters, and popping
 * exits the top and resumes the one beneath. The singleton is made on first use of Instance, which
 * reads the UIPanelType text resource into a type-to-path table. Panels are instantiated on their
 * first push and cached, so pushing one type twice puts the same BasePanel on the stack twice.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel stack. Each panel is instantiated once from the path UIPanelType.json gives for its type,
/// under "UI Root", and then reused through its BasePanel.
/// </summary>
public class UIManager
{
    private static UIManager _instance;

    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UIManager();
            }
            return _instance;
        }
    }

    private Dictionary<UIPanelType, string> panelPathDict = new Dictionary<UIPanelType, string>();
    private Dictionary<UIPanelType, BasePanel> panelDict = new Dictionary<UIPanelType, BasePanel>();
    private Stack<BasePanel> panelStack = new Stack<BasePanel>();

    /// <summary>
    /// A duplicate panel type in the JSON makes Dictionary.Add throw. That leaves _instance null,
    /// so the next use of Instance tries again.
    /// </summary>
    private UIManager()
    {
        ParseUIPanelTypeJson();
    }

    public void PushPanel(UIPanelType panelType)
    {
        if (panelStack.Count > 0)
        {
            panelStack.Peek().OnPause();
        }
        BasePanel panel = GetPanel(panelType);
        panel.OnEnter();
        panelStack.Push(panel);
    }

    public void PopPanel()
    {
        if (panelStack.Count <= 0)
        {
            return;
        }
        // Popping an empty stack does nothing, and after the last panel is popped none is resumed.
        panelStack.Pop().OnExit();
        if (panelStack.Count <= 0)
        {
            return;
        }
        panelStack.Peek().OnResume();
    }

    public int getStackCount()
    {
        return panelStack.Count;
    }

    private BasePanel GetPanel(UIPanelType panelType)
    {
        BasePanel panel = panelDict.TryGet(panelType);
        if (panel == null)
        {
            string path = panelPathDict.TryGet(panelType);
            GameObject instPanel = Object.Instantiate(Resources.Load<GameObject>(path));
            // The new panel keeps its prefab's local layout under UI Root, since world position is
            // not kept.
            instPanel.transform.SetParent(GameObject.Find("UI Root").transform, false);
            panel = instPanel.GetComponent<BasePanel>();
            panelDict[panelType] = panel;
        }
        return panel;
    }

    [System.Serializable]
    private class UIPanelTypeJson
    {
        public List<UIPanelInfo> infoList;
    }

    private void ParseUIPanelTypeJson()
    {
        TextAsset ta = Resources.Load<TextAsset>("UIPanelType");
        UIPanelTypeJson jsonObject = JsonUtility.FromJson<UIPanelTypeJson>(ta.text);
        foreach (UIPanelInfo info in jsonObject.infoList)
        {
            panelPathDict.Add(info.panelType, info.path);
        }
    }
}
