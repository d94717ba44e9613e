/*
 * Creates floating hint messages from a prefab that persists across scenes. Hints come at most
 * once per interval, the newest sits at the top, and older ones step down 50 units each.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMgr : MonoBehaviour  {
    
    public static UIMgr Instance;

    List<UIHintMessage> hintList = new List<UIHintMessage>(); // 提示信息

    void Start()
    {
        // Instance stays null until this Start has run.
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Time of the last accepted hint, starting at 0, so hints asked for before Time.time reaches
    /// the interval are dropped.
    /// </summary>
    private float hintMsgTimeTag;
    /// <summary>
    /// 创建一个提示信息
    /// </summary>
    /// <param name="content">文本内容</param>
    public void CreateHintMessage(string content, float r = 1.0f, float g = 1.0f, float b = 1.0f, float interval = 2)
    {
        // With interval 2 and the last hint at 10.0 s, a call at 11.5 s is dropped and a call at
        // 12.0 s is accepted.
        if (string.IsNullOrEmpty(content) || Time.time - hintMsgTimeTag < interval)
        {
            return;
        }
        hintMsgTimeTag = Time.time;
        UIHintMessage component = GameObject.Instantiate(Resources.Load("CommonPrefabs/UIHintMessage") as GameObject).GetComponent<UIHintMessage>();
        if (component == null)
        {
            return;
        }
        component.SetContent(content == null ? "" : content);
        // The newest hint goes to index 0 and is not moved.
        hintList.Insert(0, component);
        float y = 0;
        
        for (int i = 1; i < hintList.Count; i++)
        {
            // With three hints, the one before the newest moves to 50 and the oldest to 100.
            float pos_Y = y + 50 * i;
            hintList[i].DoMove(pos_Y);
        }
    }
    /// <summary>
    /// 移除指定的提示信息
    /// </summary>
    public void RemoveHintMessage(UIHintMessage component)
    {
        if (component == null)
        {
            return;
        }
        // The remaining hints are not moved up after a removal.
        hintList.Remove(component);
        DestroyImmediate(component.gameObject);
    }
}
