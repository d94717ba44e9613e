/*
 * Finds panels by GameObject name and shows or hides them. Awake indexes every child BaseUI,
 * inactive ones included, into the static allUiDict. ShowUI and HideUI toggle the panel, call its
 * Show or Hide, and track shown panels in displayUI for the HideAllUI message.
 */
using GlobalMessage;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour, MsgRegister
{
    /// <summary>
    /// A single slot shared by all panels: it keeps the last callback given to ShowUI and runs on
    /// every later HideUI until replaced.
    /// </summary>
    private Action hideAction;
    List<BaseUI> displayUI = new List<BaseUI>();
    public static Dictionary<string, BaseUI> allUiDict;
    public static UIManager Instance;

    void Awake()
    {
        MsgFacade.Register(this);
        UIManager.Instance = this;
        allUiDict = new Dictionary<string, BaseUI>();

        List<BaseUI> panels = new List<BaseUI>(GetComponentsInChildren<BaseUI>(true));
        foreach (BaseUI item in panels)
        {
            // Panels with the same name overwrite each other, so the last one found wins.
            allUiDict[item.gameObject.name] = item;
        }
    }

    public void ShowUI(string name, object data = null, Action _showAction = null, Action _hideAction = null)
    {
        BaseUI item;
        // An unknown name does nothing, with no log, unlike HideUI.
        if (allUiDict.TryGetValue(name, out item))
        {
            item.gameObject.SetActive(true);
            displayUI.Add(item);
            if (_hideAction != null) hideAction = _hideAction;
            if (_showAction != null) _showAction();
            item.Show(data);


            return;
        }
    }

    public void HideUI(string name)
    {
        BaseUI item;
        if (allUiDict.TryGetValue(name, out item))
        {
            item.gameObject.SetActive(false);
            if (hideAction != null) hideAction();
            if (displayUI.Contains(item))
            {
                displayUI.Remove(item);
            }
            item.Hide();
            return;
        }
        Debug.LogError("集合中未查到当前Object");
    }

    void OnDestroy()
    {
        MsgFacade.DeRegister(this);
    }

    public void HandMsg(MsgType msg, object body = null)
    {
        switch (msg)
        {
            case MsgType.HideAllUI:
                // Panels are only deactivated here; their Hide and the stored hideAction are not
                // run.
                foreach (BaseUI item in displayUI)
                {
                    item.gameObject.SetActive(false);
                }
                displayUI.Clear();
                break;
        }
    }

    public void AddItem(string name, BaseUI uI)
    {
        // An existing entry is kept, so adding a name twice does not replace the panel.
        if (!allUiDict.ContainsKey(name))
        {
            allUiDict.Add(name, uI);
        }
    }
}
