/*
 * A button that resizes the wall object moveItem along x, y or both, as set by hlSwitch and
 * vlSwitch. A Player-tagged collider entering or leaving broadcasts a WallButton message with 1 or
 * 0 and the button's index from BaseWall. A collider tagged BoxHl instead resizes the wall on this
 * client at once, sending no message. WallScale applies a received state: over scaleTime seconds
 * it either returns the wall to the scale saved in Awake or sets it to wallSize. It shows btn_On
 * only when the wall returns.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 墙壁大小变化
/// </summary>
public class BtnWall : MonoBehaviour
{
    [SerializeField]
    protected GameObject btn_On;
    [SerializeField]
    protected GameObject moveItem;

    [Header("还原")]
    public bool isBack = false;

    [Header("时间")]
    public float scaleTime = 2f;

    [Header("墙壁大小")]
    public float wallSize;

    /// <summary>
    /// hlSwitch scales x and vlSwitch scales y; with both set both axes change, and with neither
    /// only btn_On changes.
    /// </summary>
    [Header("左右")]
    public bool hlSwitch;
    [Header("上下")]
    public bool vlSwitch;

    protected Vector3 m_initialScale;

    private void Awake()
    {
        // The starting localScale, which WallScale tweens back to.
        m_initialScale = moveItem.transform.localScale;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Player-tagged colliders with a controlled Actor send the message, and those with no
        // Actor at all send it too; those whose Actor is not controlled here send nothing.
        if (collider.CompareTag("Player"))
        {
            if (collider.TryGetComponent(out Actor actor))
            {
                if (actor.hasController)
                {
                    ETModel.C2C_Actor_Brocast message = new ETModel.C2C_Actor_Brocast
                    {
                        Type = (int)ETModel.BrocastType.WallButton,
                        IParams = { 1, BaseWall.s_Instance.GetBtnWallListIndex(this) },
                    };
                    ETModel.SessionComponent.Instance.Session.Send(message);
                }
            }
            else
            {
                ETModel.C2C_Actor_Brocast message = new ETModel.C2C_Actor_Brocast
                {
                    Type = (int)ETModel.BrocastType.WallButton,
                    IParams = { 1, BaseWall.s_Instance.GetBtnWallListIndex(this) },
                };
                ETModel.SessionComponent.Instance.Session.Send(message);
            }
        }
        // A BoxHl-tagged collider resizes the wall only on this client, with no message, and
        // leaving does not restore it.
        if (collider.CompareTag("BoxHl"))
        {
            btn_On.SetActive(false);
            if (hlSwitch)
            {
                moveItem.transform.DOScaleX(wallSize, scaleTime);
            }
            if (vlSwitch)
            {
                moveItem.transform.DOScaleY(wallSize, scaleTime);
            }
        }

    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        // Exit mirrors entry, with 0 as the first parameter; BoxHl colliders are not handled here.
        if (collider.CompareTag("Player"))
        {
            if (collider.TryGetComponent(out Actor actor))
            {
                if (actor.hasController)
                {
                    ETModel.C2C_Actor_Brocast message = new ETModel.C2C_Actor_Brocast
                    {
                        Type = (int)ETModel.BrocastType.WallButton,
                        IParams = { 0, BaseWall.s_Instance.GetBtnWallListIndex(this) }
                    };
                    ETModel.SessionComponent.Instance.Session.Send(message);
                }
            }
            else
            {
                ETModel.C2C_Actor_Brocast message = new ETModel.C2C_Actor_Brocast
                {
                    Type = (int)ETModel.BrocastType.WallButton,
                    IParams = { 0, BaseWall.s_Instance.GetBtnWallListIndex(this) }
                };
                ETModel.SessionComponent.Instance.Session.Send(message);
            }
        }
    }

    public void WallScale(bool goBack)
    {
        // The wall returns to its starting scale only when isBack and goBack are both true. Any
        // other call sets it to wallSize, so a wall with isBack false never returns.
        if (isBack & goBack)
        {
            btn_On.SetActive(true);
            // DOScale tweens all three axes back, including any axis the switches never changed.
            moveItem.transform.DOScale(m_initialScale, scaleTime);
        }
        else
        {
            btn_On.SetActive(false);
            if (hlSwitch)
            {
                moveItem.transform.DOScaleX(wallSize, scaleTime);
            }
            if (vlSwitch)
            {
                moveItem.transform.DOScaleY(wallSize, scaleTime);
            }
        }
    }
}
