/*
 * Keeps a registry of actors keyed by id across scene loads, along with the level counter, failure
 * count, vote tallies and a per-level exit countdown. RemoveAcotr also updates the camera's actor
 * list. On Connect maps it rebuilds a chain in which each actor links to the next higher id still
 * present. SwitchMap either starts a new level or reloads for a reset, and a reset counts as a
 * failure unless LevelRestart requested it. Certain failure counts open a vote that Vote and
 * GetVoteResult settle, and GameOver tears the session state down.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using ETModel;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 监管全局关卡。
/// 角色的创建和投票都写在这
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;

    [HideInInspector] public Dictionary<int, Actor> allActors = new Dictionary<int, Actor>();
    public int m_level = 0;
    public int resetType = 0;
    public int gameProgress;
    public int failCount;
    private int voteYes;
    private int voteNo;
    private int gameActorFirstCount;//游戏开始时一共多少角色
    /// <summary>
    /// Set by LevelRestart so the next reset in SwitchMap is not counted as a failure.
    /// </summary>
    private bool levelReset;
    public bool isKick;
    public bool isVote;
    private MapConfig curMapConfig;
    public AsyncOperation async;
    public int exitTime = 120;


    void Awake()
    {
        if (Instance == null)
            Instance = this;

        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Returns null when the prefab has no Actor. The index becomes the dictionary key, so a
    /// repeated index makes Add throw. gameActorFirstCount counts every created actor and is not
    /// lowered by removals, which lets GetNextActor scan past removed ids.
    /// </summary>
    public Actor GenerateActor(bool hascontrol, int index, string data)
    {
        if (Instantiate(GlobalData.Instance.playerPrefabe).TryGetComponent<Actor>(out Actor actor))
        {
            DontDestroyOnLoad(actor);
            if (hascontrol)
            {
                actor.gameObject.AddComponent<PlayerController>();
            }
            actor.Init(index, hascontrol, data);
            allActors.Add(index, actor);
            gameActorFirstCount++;
        }
        return actor;
    }

    public void DestroyAllActor()
    {
        allActors.Clear();
        m_level = 0;
        gameActorFirstCount = 0;
    }

    public void RemoveAcotr(Actor actor)
    {
        if (allActors.ContainsKey(actor.id))
        {
            CameraController.s_Instance.actors.Remove(actor);
            allActors.Remove(actor.id);
            actor.gameObject.SetActive(false);
        }
        // Even when the actor was not registered, a Connect map still rebuilds its chain.
        if (curMapConfig != null)
        {
            if (curMapConfig.MapType == MapType.Connect)
            {
                ConnectAllActors();
            }
        }
    }

    /// <summary>
    /// With ids 0 to 3 and actor 1 removed, actor 0 links to 2, actor 2 links to 3, and actor 3
    /// gets no target. A player with id 2 gets actor 0 as lastActor.
    /// </summary>
    public void ConnectAllActors()
    {
        foreach (Actor item in allActors.Values)
        {
            Actor target = GetNextActor(item);
            if (target)
            {
                item.ConnectPlayer(target);
            }
        }
        SetLastActor(PlayerController.Instance.actor);
    }

    public void DisConnectAllActors()
    {
        foreach (Actor item in allActors.Values)
        {
            item.DisconnectPlayer();
        }
    }

    private Actor GetNextActor(Actor actor)
    {
        int id = actor.id;
        // Stops once id reaches the created-actor count, so the highest id gets no target.
        while (id < gameActorFirstCount)
        {
            id++;
            if (allActors.TryGetValue(id, out Actor target))
            {
                return target;
            }
        }
        return null;
    }

    private void SetLastActor(Actor actor)
    {
        // Leaves lastActor unchanged when no lower id exists.
        int id = actor.id;
        while (id > 0)
        {
            id--;
            if (allActors.TryGetValue(id, out Actor target))
            {
                PlayerController.Instance.lastActor = target;
                return;
            }
        }
    }

    #region 切换地图相关

    public void BackToMain()
    {
        LoadScene("GameLogin");
        async = null;
        failCount = 0;
    }

    public void SwitchMap(MapConfig map, MP2C_Actor_LevelReset reset = null)
    {
        // A reset reloads the given map, and only resets not requested through LevelRestart add a
        // failure and may start a vote.
        if (reset != null)
        {
            resetType = reset.Type;
            async = LoadScene(map.MapName);
            PlayerController.Instance.SwitchLevel(map, true);
            if (levelReset)
            {
                levelReset = false;
            }
            else
            {
                ++failCount;
                StartVote(failCount);
            }
        }
        else
        {
            resetType = 0;
            curMapConfig = map;
            // Only the host reports the level-start event.
            if (Game.Scene.GetComponent<GamerComponent>().IsHost())
            {
                Reporter.Event(map.MapName + "Start");
            }
            async = LoadScene(map.MapName);
            // The load-over notice is sent as soon as the asynchronous load starts, without
            // waiting for it to finish.
            C2MP_Actor_LoadSceneOver_Ntt ntt = new C2MP_Actor_LoadSceneOver_Ntt();
            SessionComponent.Instance.Session.Send(ntt);
            PlayerController.Instance.SwitchLevel(map);
            MapConfigMgr.RemoveMap(map.Id);
            m_level++;
            // A new level clears failures and restarts the 120-second countdown, which drops by
            // one each second; the previous level's countdown is stopped first.
            failCount = 0;
            exitTime = 120;
            StopAllCoroutines();
            StartCoroutine(MiddleExitTime());
        }
    }

    public void LevelRestart()
    {
        levelReset = true;
        GameControllerComponentSystem.LevelFailed(GameControllerComponent.Instance, (int)Result.Restart);
    }

    private AsyncOperation LoadScene(string mapName)
    {
        // Every scene load sets this flag before the asynchronous load begins.
        AdMgrHelper.hadSwtichScene = true;
        return SceneManager.LoadSceneAsync(mapName);
    }

    #endregion 切换地图相关
    public void GameOver()
    {
        VoiceChatController.ins.ExitRoom();
        if (CameraController.s_Instance != null)
        {
            // Still makes the camera's FixedUpdate do nothing, which ends Follow framing.
            CameraController.s_Instance.CameramoveType = CameraController.moveType.Still;
        }
        GameControllerComponentSystem.Clear(GameControllerComponent.Instance);
        DestroyAllActor();
        MapConfigMgr.ResetMap();
        AudioManager.s_Instance.GameVoiceOpen = false;
        // Also ends the exit countdown coroutine.
        StopAllCoroutines();
    }

    private void StartVote(int count)
    {
        // Connect maps never vote. On other maps a vote opens on the 5th, 8th and 10th failure of
        // a level.
        if (curMapConfig.MapType == MapType.Connect)
            return;
        switch (count)
        {
            case 5:
            case 8:
            case 10:
                isVote = true;
                break;
        }
    }

    public void Vote(bool yes)
    {
        if (yes)
            voteYes++;
        else
            voteNo++;
        // The vote ends once the ballots reach the current actor count. A removal during a vote
        // lowers that count.
        if (voteNo + voteYes >= allActors.Values.Count)
            GlobalMessage.MessagingSystem.Instance.QueueMessage(new GlobalMessage.VoteEndMessage());
    }

    /// <summary> 得到投票结果。 true 为同意。 </summary>
    public bool GetVoteResult()
    {
        isVote = false;
        // A strict majority is needed, so a 2 to 2 tie returns false. The tallies and isVote are
        // cleared for the next vote.
        int result = voteYes > voteNo ? 1 : 0;
        voteYes = 0;
        voteNo = 0;
        return result == 1;
    }


    IEnumerator MiddleExitTime()
    {
        // One wait object is reused for each tick. WaitForSeconds follows Time.timeScale, so a
        // time scale of zero halts the countdown.
        var delay = new WaitForSeconds(1);
        while (exitTime > 0)
        {
            yield return delay;
            --exitTime;
        }
    }
}
