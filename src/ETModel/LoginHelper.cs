using GlobalMessage;

namespace ETModel
{
    public static class LoginHelper
    {
        /// <summary>
        /// Connects to the game server of the client config and logs in.
        /// </summary>
        public static async ETTask OnLoginAsync()
        {
            Session session = Game.Scene.GetComponent<NetOuterComponent>().Create(ClientStaticConfig.Instance.GameServerAdress);
            SessionComponent.Instance.Session = session;
            await session.Call(new C2G_Login());
            GlobalData.isConnect = true;
        }

        public static async ETTask OnReconnectLoginAsync()
        {
            await OnLoginAsync();
            MessagingSystem.Instance.QueueMessage(new ReconnectionMessage());
        }

        /// <summary>
        /// The connection ended: the disconnect page is shown, told whether a game was running.
        /// </summary>
        public static void OnSessionDropped(Session session)
        {
            GlobalData.isConnect = false;
            if (UIManager.Instance != null)
            {
                UIManager.Instance.ShowUI("UIDisconnect", GameControllerComponent.curGameState != GameState.BACKMAINPAGE);
            }
        }
    }
}
