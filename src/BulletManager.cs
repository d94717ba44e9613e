/*
 * Gives each player one bullet object and keeps it in step across the network. Each child of this
 * object is a bullet, and its child order is used as the player id. The local bullet's position is
 * broadcast every frame while it is active. Incoming broadcasts move, kill or revive other
 * players' bullets, hide or show players by switching layers, and recolor guns. Each broadcast
 * method packs an int list as [state code, player id], and its Sync counterpart reads that same
 * layout. Gun color, bullet position and bullet destroy/create messages about the local player are
 * skipped, but hide/show messages are not. Awake builds the lists and the transform map before any
 * Sync handler can run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Google.Protobuf.Collections;

public class BulletManager : MonoBehaviour
{
    /// <summary>
    /// Set by RegisterInstance and cleared in OnDestroy only while it still points at this object,
    /// so a later manager's registration is not wiped.
    /// </summary>
    public static BulletManager instance;
    //子弹
    public Dictionary<int, GameObject> bullets;
    //枪
    [HideInInspector]
    public List<GameObject> bulletList = new List<GameObject>();
    [HideInInspector]
    public List<Color> bulletColorList = new List<Color>();
    /// <summary>
    /// Keyed by RoomID and filled once in Awake; any id missing here makes the Sync handlers return
    /// early.
    /// </summary>
    private Dictionary<int, Transform> gamerTrans = new Dictionary<int, Transform>();

    private int localPlayerId;
    /// <summary>
    /// Running counter that gives each bullet a bulletId equal to its dictionary key.
    /// </summary>
    private int index;
    /// <summary>
    /// Player count captured at Awake; RestartLevel compares the live count against it to tell
    /// whether someone left.
    /// </summary>
    private int playerCount;

    private ETModel.GamerComponent gamerCom;
    /// <summary>
    /// Scratch field that the Sync handlers reuse through TryGetValue; it is null after a failed
    /// lookup because out parameters of reference type get their default.
    /// </summary>
    private Transform gamer;
    /// <summary>
    /// Holds the last gravity-gun parameter list sent from SyncPlayerHideOrShow.
    /// </summary>
    private RepeatedField<int> state;
    private void Awake()
    {
        PlayerController.Instance.actor.GetComponentInChildren<Gun>().initColor = false;
        gamerCom = ETModel.Game.Scene.GetComponent<ETModel.GamerComponent>();
        playerCount = gamerCom.idGamers.Count;
        // StartCoroutine runs the coroutine up to its first yield at once, so on non-bullet maps
        // instance is already set before Awake returns.
        StartCoroutine(RegisterInstance());
        bullets = new Dictionary<int, GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            bullets.Add(i, transform.GetChild(i).gameObject);
        }
        // Used directly as an index into bulletList, so the local actor id must lie between 0 and
        // childCount-1.
        localPlayerId = PlayerController.Instance.actor.id;
        foreach (var bullet in bullets.Values)
        {
            bulletList.Add(bullet);
            bulletColorList.Add(Color.white);
            // For example, with three children the bullets get ids 0, 1 and 2, matching their keys
            // in bullets.
            bullet.GetComponent<Bullet>().bulletId = index++;
        }

        foreach (var item in gamerCom.idGamers.Values)
        {
            // Dictionary.Add throws if two gamers share a RoomID.
            gamerTrans.Add(item.RoomID, item.gamerTrans);
            item.actor.GetComponentInChildren<Gun>().initColor = false;

        }
    }

    private void Update()
    {
        // Sends once per rendered frame while the local bullet is shown, so the send rate follows
        // the frame rate.
        if (bulletList[localPlayerId].activeSelf)
        {
            BrocastBulletPosition();
        }
    }

    public void RestartLevel()
    {
        // Only the host acts: if the gamer count differs from the Awake snapshot, the level fails
        // with OtherQuit; otherwise nothing happens.
        if (gamerCom.IsHost())
        {
            if (gamerCom.idGamers.Count != playerCount)
                ETModel.GameControllerComponentSystem.LevelFailed(ETModel.GameControllerComponent.Instance, (int)ETModel.Result.OtherQuit);
            else
                return;
        }
    }

    void OnDestroy()
    {
        // Clears isHide on every gamer still registered, so no player stays hidden after this
        // manager is gone.
        foreach (ETModel.Gamer gamer in gamerCom.idGamers.Values)
        {
            gamer.actor.isHide = false;
        }

        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// 玩家状态切换
    /// </summary>
    /// <param name="_state">0-入，1-出，2-退出</param>
    private void EnterOrOutDoor(int _state)
    {
        // Sent straight through the session rather than through BrocastActorMessage; the hide path
        // sends 1 and the show path sends 0.
        ETModel.C2C_Actor_SwitchDoor c2C_Actor_SwitchDoor = new ETModel.C2C_Actor_SwitchDoor
        {
            State = _state
        };
        ETModel.SessionComponent.Instance.Session.Send(c2C_Actor_SwitchDoor);
    }

    private void BrocastBulletPosition()
    {
        // Only x and y are sent; receivers place the bullet at z = -0.5.
        ETModel.SyncObjectData data = new ETModel.SyncObjectData()
        {
            Id = localPlayerId,
            X = bulletList[localPlayerId].transform.position.x,
            Y = bulletList[localPlayerId].transform.position.y
        };

        ETModel.GameControllerComponentSystem.BrocastActorMessage(ETModel.GameControllerComponent.Instance, ETModel.BrocastType.BulletPosition, null, null, data);
    }

    public void SyncBulletPosition(ETModel.C2C_Actor_Brocast msg)
    {
        // The sender also receives its own broadcast, and the local bullet is already in place.
        if (msg.Data.Id == localPlayerId)
        {
            return;
        }
        bulletList[msg.Data.Id].transform.position = new Vector3(msg.Data.X, msg.Data.Y, -0.5f);
    }

    /// <summary>
    /// 玩家枪线，抛，接或死亡
    /// </summary>
    /// <param name="_bulletId">玩家 id</param>
    /// <param name="_isDead">true:死</param>
    public void BrocastBulletDestoryOrCreate(int _bulletId, bool _isDead)
    {
        // Layout [0 = dead or 1 = created, player id]; SyncBulletDestoryOrCreate reads it back in
        // the same order.
        RepeatedField<int> cParams = new RepeatedField<int>
        {
            _isDead ? 0 : 1,
            _bulletId
        };

        ETModel.GameControllerComponentSystem.BrocastActorMessage(ETModel.GameControllerComponent.Instance, ETModel.BrocastType.BulletDestory, cParams, null, null);
    }

    public void SyncBulletDestoryOrCreate(ETModel.C2C_Actor_Brocast msg)
    {
        if (msg.IParams[1] == localPlayerId)
        {
            return;
        }
        // For example, IParams [0, 2] calls SetDead on bullet 2, while [1, 2] activates it.
        if (msg.IParams[0] == 0)
        {
            bulletList[msg.IParams[1]].GetComponent<Bullet>().SetDead();
            return;
        }
        bulletList[msg.IParams[1]].SetActive(true);
    }

    /// <summary>
    /// 玩家隐藏或显示操作
    /// </summary>
    /// <param name="_playerId"></param>
    /// <param name="_isHide">true为0，false为1</param>
    public void BrocastPlayerHideOrShow(int _playerId, bool _isHide)
    {

        // Code 0 hides and code 1 shows; this overload attaches no position data.
        RepeatedField<int> cParams = new RepeatedField<int>
        {
            _isHide ? 0 : 1,
            _playerId
        };
        ETModel.GameControllerComponentSystem.BrocastActorMessage(ETModel.GameControllerComponent.Instance, ETModel.BrocastType.PlayerHideOrShow, cParams, null, null);
    }
    /// <summary>
    /// 重载
    /// </summary>
    /// <param name="_playerId"></param>
    /// <param name="_isHide"></param>
    /// <param name="showPosition"></param>
    public void BrocastPlayerHideOrShow(int _playerId, bool _isHide, Vector2 showPosition)
    {

        // Same layout as the two-argument overload, plus the position where a shown player
        // reappears.
        RepeatedField<int> cParams = new RepeatedField<int>
        {
            _isHide ? 0 : 1,
            _playerId
        };
        ETModel.SyncObjectData data = new ETModel.SyncObjectData
        {
            X = showPosition.x,
            Y = showPosition.y
        };
        ETModel.GameControllerComponentSystem.BrocastActorMessage(ETModel.GameControllerComponent.Instance, ETModel.BrocastType.PlayerHideOrShow, cParams, null, data);
    }
    /// <summary>
    /// 重载
    /// </summary>
    /// <param name="_playerId"></param>
    /// <param name="bulletPosition"></param>
    public void BrocastPlayerHideOrShow(int _playerId, Vector2 bulletPosition)
    {
        // Code 2 tells receivers only to move the player, without changing whether it is hidden.
        RepeatedField<int> cParams = new RepeatedField<int>
        {
            2,
            _playerId
        };
        ETModel.SyncObjectData data = new ETModel.SyncObjectData
        {
            X = bulletPosition.x,
            Y = bulletPosition.y
        };
        ETModel.GameControllerComponentSystem.BrocastActorMessage(ETModel.GameControllerComponent.Instance, ETModel.BrocastType.PlayerHideOrShow, cParams, null, data);
    }

    /// <summary>
    /// Unlike the other Sync handlers, this one also handles messages about the local player,
    /// because hiding and showing the local player drives its UI and door state.
    /// </summary>
    public void SyncPlayerHideOrShow(ETModel.C2C_Actor_Brocast msg)
    {
        // 隐藏
        if (msg.IParams[0] == 0)
        {
            // When the local player hides, its door state is sent, the action button is swapped
            // for the gun tip, and any active bullet is killed and announced.
            if (msg.IParams[1] == localPlayerId)
            {
                EnterOrOutDoor(1);
                UIManager.Instance.HideUI("ActionButton");
                UIManager.Instance.ShowUI("UIGunTip", null, null, null);
                if (bulletList[msg.IParams[1]].gameObject.activeSelf)
                {
                    bulletList[msg.IParams[1]].GetComponent<Bullet>().SetDead();
                    BrocastBulletDestoryOrCreate(msg.IParams[1], true);
                }

                // While the gravity gun is open, a held actor is announced as [3, actor id, 0];
                // with no held actor the message is [1, 0, 0].
                if (PropManager.Instance.syncGravityGun.m_actor.isOpenGun)
                {
                    if (PropManager.Instance.syncGravityGun.m_actor.beAttackedActor != null)
                    {

                        state = new RepeatedField<int>
                            {
                                3,
                                PropManager.Instance.syncGravityGun.m_actor.beAttackedActor.id,
                                0
                            };
                        ETModel.GameControllerComponentSystem.BrocastActorMessage(ETModel.GameControllerComponent.Instance, ETModel.BrocastType.GravityGun, state, null, null);
                    }
                    else
                    {
                        state = new RepeatedField<int>
                            {
                                1,
                                0,
                                0
                            };
                        ETModel.GameControllerComponentSystem.BrocastActorMessage(ETModel.GameControllerComponent.Instance, ETModel.BrocastType.GravityGun, state, null, null);
                    }
                }
            }
            // Both the local and remote paths continue here to move the player's objects onto
            // layer 13.
            gamerTrans.TryGetValue(msg.IParams[1], out gamer);
            if (gamer == null)
            {
                return;
            }
            // Layer 13 goes on the root, on every direct child, and on the first child of any
            // child named "Self"; Door counts actors on layer 13 as players inside.
            gamer.gameObject.layer = 13;
            gamer.GetComponent<Actor>().isHide = true;
            for (int i = 0; i < gamer.childCount; i++)
            {
                gamer.GetChild(i).gameObject.layer = 13;
                if (gamer.GetChild(i).gameObject.name == "Self")
                {
                    gamer.GetChild(i).GetChild(0).gameObject.layer = 13;
                }
            }
            return;
        }

        // Show: the player is moved to the sent position and unhidden, then set to layer 11 if it
        // is the local player or layer 10 otherwise.
        if (msg.IParams[0] == 1)
        {
            gamerTrans.TryGetValue(msg.IParams[1], out gamer);
            if (gamer == null)
            {
                return;
            }
            gamer.position = new Vector3(msg.Data.X, msg.Data.Y, -0.5f);
            gamer.GetComponent<Actor>().isHide = false;
            if (msg.IParams[1] == localPlayerId)
            {
                EnterOrOutDoor(0);
                UIManager.Instance.ShowUI("ActionButton", null, null, null);
                UIManager.Instance.HideUI("UIGunTip");

                // Layer 11 is also the layer Fan checks before pushing the player.
                gamer.gameObject.layer = 11;
                for (int i = 0; i < gamer.childCount; i++)
                {
                    gamer.GetChild(i).gameObject.layer = 11;
                    if (gamer.GetChild(i).gameObject.name == "Self")
                    {
                        gamer.GetChild(i).GetChild(0).gameObject.layer = 11;
                    }
                }
            }
            else
            {
                gamer.gameObject.layer = 10;
                for (int i = 0; i < gamer.childCount; i++)
                {
                    gamer.GetChild(i).gameObject.layer = 10;
                    if (gamer.GetChild(i).gameObject.name == "Self")
                    {
                        gamer.GetChild(i).GetChild(0).gameObject.layer = 10;
                    }
                }
            }
            return;
        }
        // Code 2 only repositions the player and leaves its layers and hide flag untouched.
        if (msg.IParams[0] == 2)
        {
            gamerTrans.TryGetValue(msg.IParams[1], out gamer);
            if (gamer == null)
            {
                return;
            }
            gamer.position = new Vector3(msg.Data.X, msg.Data.Y, -0.5f);
        }
    }
    //枪屁液状态切换
    public void BrocastGunColor(int _playerId, Color _color)
    {
        // The player id goes in the int list and the color goes in the float list as r, g, b, a.
        RepeatedField<int> cParams = new RepeatedField<int>
        {
            _playerId
        };
        RepeatedField<float> cFixed_Params = new RepeatedField<float>
        {
            _color.r,
            _color.g,
            _color.b,
            _color.a
        };
        ETModel.GameControllerComponentSystem.BrocastActorMessage(ETModel.GameControllerComponent.Instance, ETModel.BrocastType.GunColor, cParams, cFixed_Params, null);
    }

    public void SyncGunColor(ETModel.C2C_Actor_Brocast msg)
    {
        if (msg.IParams[0] == localPlayerId)
        {
            return;
        }
        // The color is built before the null check, so FParams must hold four values even when the
        // gamer is unknown.
        gamerTrans.TryGetValue(msg.IParams[0], out gamer);
        var color = new Color(msg.FParams[0], msg.FParams[1], msg.FParams[2], msg.FParams[3]);
        if (gamer == null)
        {
            return;
        }
        gamer.GetComponentInChildren<Gun>().SetColor(color);
        // The color is stored by player id as well as being applied to that player's gun.
        bulletColorList[msg.IParams[0]] = color;
    }

    IEnumerator RegisterInstance()
    {
        // On bullet maps, this waits 0.2 s and then takes instance even if one is already set; on
        // other maps it takes instance at once, but only if instance is empty.
        if (PlayerController.Instance.curMapconfig.MapType == ETModel.MapType.Bullet)
        {
            yield return new WaitForSeconds(0.2f);
            instance = this;
        }
        else
        {
            if (instance == null)
            {
                instance = this;
            }
        }
        StopCoroutine(RegisterInstance());
    }
}
