/*
 * Shows a floating tip when a ShowTipNew message arrives through MsgFacade. The message body, cast
 * to TipData, sets the text, colour and style, then the text rises 50 units over one second and
 * hides. It registers on Awake and deregisters when destroyed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TipContent: MonoBehaviour,MsgRegister {
   
    [SerializeField]private Text txt;
    private Vector2 originPos;
    private RectTransform rect;

    public struct TipData
    {
        public string tip;
        public Color color;
        public FontStyle tipStyle;
        public void setValues(string text, Color textColor,FontStyle style)
        {
           tip = text;
           color = textColor;
            tipStyle = style;
        }
    }
    public void HandMsg(MsgType msg, object body = null) {
        if (msg == MsgType.ShowTipNew) {
            ShowTipNew(body);
        }
    }

    void ShowTipNew(object tip) {
        TipData data = (TipData)tip;
        txt.text = data.tip;
        txt.color = data.color;
        txt.fontStyle = data.tipStyle;
        rect.gameObject.SetActive (true);
        // Stops a running tween without completing it, so a new tip restarts from the original
        // spot instead of stacking moves.
        rect.DOKill(false);
        rect.anchoredPosition = originPos;
        rect.DOAnchorPos(originPos + new Vector2(0, 50), 1, false).OnComplete(()=> {
            rect.gameObject.SetActive(false);
        });
    }

    void Awake () {
        MsgFacade.Register(this);
        rect = txt.GetComponent<RectTransform>();

        // Captured once at wake so every tip starts from the same position.
        originPos = rect.anchoredPosition;
    }
    void OnDestroy() {
        MsgFacade.DeRegister(this);
    }
}
