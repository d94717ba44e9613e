/*
 * Feedback form: Awake looks up its buttons and fields by child path, and sending checks both
 * fields, sends a C2G_Feedback_Ntt with device details over the scene session, shows a success
 * hint and hides the window.
 */
using System.Collections.Generic;
using ETModel;
using UnityEngine;
using UnityEngine.UI;

public class UIFeedback : BaseUI
{
    List<string> feedbackList = new List<string>();

    private Button close_btn;
    private Button send_btn;

    private InputField contentInput;
    private InputField contactInput;

    public void Awake()
    {
        close_btn = transform.Find("wnd/BTN_EXIT").GetComponent<Button>();
        close_btn.onClick.Add(OnClickClose);
        send_btn = transform.Find("wnd/BTN_CHANGE").GetComponent<Button>();
        send_btn.onClick.Add(OnClickSendFeedback);

        contentInput = transform.Find("wnd/IPF_info").GetComponent<InputField>();
        contactInput = transform.Find("wnd/IPF_num").GetComponent<InputField>();
    }


    /// <summary>
    /// 发送反馈
    /// </summary>
    public void OnClickSendFeedback()
    {
        // Contact is checked before content, so with both empty only the contact hint shows; an
        // empty string fails while whitespace passes.
        if (contactInput.text == null || contactInput.text.Length <= 0)
        {
            UIMgr.Instance.CreateHintMessage("联系方式不能为空(,,#ﾟДﾟ)", 1, 1, 1, 2);
            return;
        }
        if (contentInput.text == null || contentInput.text.Length <= 0)
        {
            UIMgr.Instance.CreateHintMessage("信息内容不能为空(｡ŏ_ŏ)", 1, 1, 1, 2);
            return;
        }

        C2G_Feedback_Ntt ntt = new C2G_Feedback_Ntt();
        ntt.Suggestion = contentInput.text;
        ntt.Contact = contactInput.text;

        // SystemInfo.systemMemorySize is in megabytes, sent as text.
        ntt.RamSize = SystemInfo.systemMemorySize.ToString();
        ntt.OSV = SystemInfo.operatingSystem;

        Session session = Game.Scene.GetComponent<SessionComponent>().Session;
        // Send is one-way, so the success hint below does not depend on any server reply.
        session.Send(ntt);

        UIMgr.Instance.CreateHintMessage("发送成功!", 1, 1, 1, 2);
        OnClickClose();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void OnClickClose()
    {
        // Only deactivates the window; the typed text stays in the fields.
        gameObject.SetActive(false);
    }

}
