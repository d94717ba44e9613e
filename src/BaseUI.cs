/*
 * Base for UI panels: each registers with MsgFacade on Awake and on Show, deregisters on Hide,
 * OnBack and destruction, and forwards received messages to the overridable mHandMsg. On Start it
 * adds the shared click sound to every child button, inactive ones included.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseUI : MonoBehaviour,MsgRegister
{
    public void HandMsg(MsgType msg, object body = null) {
        mHandMsg(msg, body);
    }

    void Awake () {
        MsgFacade.Register(this);
    }
    protected virtual void Start () {
        AddSounds ();
    }
    void OnDestroy () {
        MsgFacade.DeRegister(this);
    }

    public virtual void Show (object data = null) {
        MsgFacade.Register(this);
    }
    protected virtual void mHandMsg(MsgType msg, object body = null) {}
    public virtual void OnBack()
    {
        UIManager.Instance.HideUI(gameObject.name);
        MsgFacade.DeRegister(this);
    }
    public virtual void Hide() {
        MsgFacade.DeRegister(this);
    }

    private void AddSounds()
    {
        Button[] buttons = GetComponentsInChildren<Button>(true);
        foreach (Button b in buttons)
        {
            b.onClick.AddListener(AudioManager.s_Instance.OnClickAudio);
        }
    }
}
