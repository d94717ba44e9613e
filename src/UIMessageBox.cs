/*
 * Modal message box made from a prefab. Show instantiates the prefab, fills in title and content,
 * stores the callbacks, and picks one OK button or an OK and Cancel pair. Each button runs its
 * callback and then destroys the box at once.
 */
using ETModel;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBox : MonoBehaviour
{
    private MessageType type;
    private GameObject ok_one;
    private GameObject ok;             
    private GameObject cancel;
    private Text titleText;
    private Text contentText;
    private Action okCall;
    private Action cancelCall;
    public void Awake()
    {
        titleText = transform.Find("wnd/title").GetComponent<Text>();
        contentText = transform.Find("wnd/content").GetComponent<Text>();

        ok_one = transform.Find("wnd/okBtn").gameObject;
        ActionHelper.Add(ok_one.GetComponent<Button>().onClick, OnConfirmClick);

        ok = transform.Find("wnd/confirmBtn").gameObject;
        ActionHelper.Add(ok.GetComponent<Button>().onClick, OnConfirmClick);

        cancel = transform.Find("wnd/cancelBtn").gameObject;
        ActionHelper.Add(cancel.GetComponent<Button>().onClick, OnCancelClick);
    }
    public void Update()
    {
        // Return confirms every open box, and it runs the OK callback even when a Cancel button is
        // shown.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            OnConfirmClick();
        }
    }
    public static void Show(string title, string content, MessageType type = MessageType.OK, Action okClick = null, Action cancelClick = null)
    {
        // Awake runs during Instantiate on an active prefab, so the child references are set
        // before the lines below use them.
        UIMessageBox messageBox = GameObject.Instantiate(Resources.Load("CommonPrefabs/UIMessageBox") as GameObject).GetComponent<UIMessageBox>();
        if (messageBox == null)
        {
            return;
        }
        // Null title or content becomes an empty string.
        messageBox.titleText.text = title == null ? "" : title;
        messageBox.contentText.text = content == null ? "" : content;
        messageBox.type = type;
        messageBox.okCall = okClick;
        messageBox.cancelCall = cancelClick;

        // Any other type leaves the buttons as the prefab has them.
        switch (type)
        {
            case MessageType.OK:
                messageBox.ok_one.SetActive(true);
                messageBox.ok.SetActive(false);
                messageBox.cancel.SetActive(false);
                break;
            case MessageType.OK_CANCEL:
                messageBox.ok.SetActive(true);
                messageBox.cancel.SetActive(true);
                messageBox.ok_one.SetActive(false);
                break;
        }
    }

    public static void Show(string content)
    {
        Show("提示", content, MessageType.OK);
    }
    void OnConfirmClick()
    {
        if (okCall != null)
        {
            okCall();
        }
        // The callback runs before the box is destroyed, so it can still read the box's state.
        DestroyImmediate(gameObject);
    }

    void OnCancelClick()
    {
        if (cancelCall != null)
        {
            cancelCall();
        }
        DestroyImmediate(gameObject);
    }
}
