/*
 * Sends an idle player back to the main screen. A one-second coroutine counts idle seconds, and
 * Update zeroes that count whenever the actor has stick input, is in a door, is being attacked or
 * is hiding. The tip shows from 15 idle seconds; at 30 an ad is shown, the player is marked failed
 * and the game returns to main.
 */
using System.Collections;
using ETModel;
using UnityEngine;
using UnityEngine.UI;

public class UIOperationCheck : BaseUI
{
    [SerializeField] protected GameObject tip;
    protected int m_time;
    protected Actor m_acotr;
    private void Awake()
    {
        if (!ClientStaticConfig.Instance.EnableOperationCheck)
            gameObject.SetActive(false);
    }

    void Start()
    {
        m_acotr = PlayerController.Instance.actor;
        // These map types and the map named M_0 never start the count.
        if (PlayerController.Instance.curMapconfig.MapType.Equals(MapType.Tetris) ||
            PlayerController.Instance.curMapconfig.MapName.Equals("M_0") ||
            PlayerController.Instance.curMapconfig.MapType.Equals(MapType.Bullet) ||
            PlayerController.Instance.curMapconfig.MapType.Equals(MapType.GravityGun))
            return;
        StartCoroutine(OperationCheck());
    }

    void Update()
    {
        if (m_acotr.StickX != 0 || m_acotr.inDoor || m_acotr.isBeAttacked || m_acotr.isHide) m_time = 0;
    }

    IEnumerator OperationCheck()
    {
        var delay = new WaitForSeconds(1);
        while (m_time >= 0)
        {
            yield return delay;
            m_time++;
            // Hiding the tip and then showing it again keeps it up from second 15 on. After a
            // reset drops the count below 15, the next tick hides it.
            tip.SetActive(false);
            if (m_time >= 15)
            {
                tip.SetActive(true);
            }

            if (m_time >= 30)
            {
                tip.SetActive(false);
                AdMgrHelper.ShowAD(ClientStaticConfig.Instance.SystemExitGame);
                ETModel.GameControllerComponentSystem.MySelfFailed(GameControllerComponent.Instance);
                GameController.Instance.BackToMain();
                yield break;
            }
        }
    }
}
