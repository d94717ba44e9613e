/*
 * Shows the disconnection panel: on Start it ends the running game and subscribes to
 * ReconnectionMessage, and its button starts an asynchronous reconnect login while showing a
 * reconnecting notice. When the reconnection message arrives the panel hides itself and returns to
 * the main screen; OnDestroy removes the subscription if the messaging system still exists.
 */
using UnityEngine;
using UnityEngine.UI;
using ETModel;
using GlobalMessage;

public class UIDisconnect : BaseUI
{
    private Button quitBtn;
    private Text tipWord;
    private bool inGame;

    protected override void Start()
    {
        base.Start();
        this.quitBtn = this.GetComponentInChildren<Button>();
        // Passing true also finds a Text on an inactive child.
        this.tipWord = GetComponentInChildren<Text>(true);
        this.quitBtn.onClick.RemoveAllListeners();
        this.quitBtn.onClick.AddListener(this.OnCilciBackToGameLogin);
        global::GlobalMessage.MessagingSystem.Instance.AttachListener(typeof(global::GlobalMessage.ReconnectionMessage), new GlobalMessage.MessageHandlerDelegate(HandleReconnectionMessage));

        Scene currentScene = Game.Scene;
        GamerComponent gamerComponent = currentScene.GetComponent<GamerComponent>();
        GameController.Instance.GameOver();
    }

    public async void OnCilciBackToGameLogin()
    {
        tipWord.text = "重连中......";
        await LoginHelper.OnReconnectLoginAsync();
    }

    private bool HandleReconnectionMessage(GlobalMessage.Message msg)
    {
        UIManager.Instance.HideUI("UIDisconnect");
        GameController.Instance.BackToMain();
        return true;
    }

    private void OnDestroy()
    {
        if (SingletonComponent<MessagingSystem>.IsAlive)
        {
            // A new delegate still detaches the registered one, since delegates over the same
            // instance and method compare equal.
            MessagingSystem.Instance.DetachListener(typeof(ReconnectionMessage), new MessageHandlerDelegate(HandleReconnectionMessage));
        }
    }

    public override void Show(object data = null)
    {
        base.Show(data);
        // data must be a boxed bool; the default null throws when unboxed.
        inGame = (bool)data;
    }
}
