/*
 * Turns its object into a button that, when clicked, sends a ShowTipNew message carrying one
 * reused TipData with red bold text.
 */
using UnityEngine;
using UnityEngine.UI;


public class UICrownTip : MonoBehaviour
{
    protected Button m_crownTip;

    protected TipContent.TipData m_tipData;

    void Awake()
    {
        // Added in Awake so the listener attached in Start has a Button to bind to.
        m_crownTip = gameObject.AddComponent<Button>();
        m_tipData = new TipContent.TipData();
    }

    // Start is called before the first frame update
    void Start()
    {
        m_crownTip.onClick.AddListener(ShowCrownTip);
    }

    void ShowCrownTip()
    {
        m_tipData.setValues("通关所有关卡获得", Color.red, FontStyle.Bold);

        MsgFacade.SendMsg(MsgType.ShowTipNew, m_tipData);
    }
}
