/*
 * Bootstraps the client on the first scene. Awake keeps this object across scenes and registers
 * the ET systems. The async Start then downloads three configs one after another, adds the scene
 * components, and creates the ad managers that the config's order lists name. It then hooks the
 * drop handler, logs in, adds the heartbeat, and starts loading the GameLogin scene. Update
 * forwards each frame to Game.EventSystem.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using ETModel;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start, on the first scene: registers the ET systems, downloads the configs, starts the ads,
/// the voice service and the connection, then opens the home scene. Kept across scenes because its
/// Update pumps the ET systems.
/// </summary>
public class Init : MonoBehaviour
{
    /// <summary>
    /// The ad managers by kind and network name, as the config's orders name them (see AdMgrHelper).
    /// </summary>
    private static readonly Dictionary<string, Action> adManagers = new Dictionary<string, Action>
    {
        { "Banner CSJ", Make<CSJBannerADMgr> },
        { "Banner GDT", Make<GDTBannerADMgr> },
        { "Banner M4399", Make<ADUnionBannerADMgr> },
        { "Banner M233", Make<MetaAdBannerADMgr> },
        { "Banner Oppo", Make<OppoADUnionBannerADMgr> },
        { "FullScreen CSJ", Make<CSJFullscreenADMgr> },
        { "FullScreen GDT", Make<GDTInterADMgr> },
        { "FullScreen M4399", Make<ADUnionInterstitialADMgr> },
        { "FullScreen M233", Make<MetaAdFullscreenMgr> },
        { "FullScreen KS", Make<KSFullScreenADMgr> },
        { "FullScreen Oppo", Make<OppoADUnionFullScreenADMgr> },
        { "Reward CSJ", Make<CSJRewardADMgr> },
        { "Reward GDT", Make<GDTRewardADMgr> },
        { "Reward M4399", Make<ADUnionVideoADMgr> },
        { "Reward M233", Make<MetaAdVideoADMgr> },
        { "Reward KS", Make<KSRewardADMgr> },
        { "Reward Oppo", Make<OppoADUnionRewardADMgr> },
        { "Interstitial CSJ", Make<CSJInterstitialADMgr> },
        { "Interstitial CSJNEW", Make<CSJNewInterstitialADMgr> },
        { "Interstitial GDT", Make<GDTInterADMgr> },
        { "Interstitial M233", Make<MetaAdInterstitialADMgr> },
        { "Interstitial KS", Make<KSInterstitialADMgr> },
        { "Interstitial Oppo", Make<OppoADUnionInterstitialADMgr> },
    };

    private void Awake()
    {
        // This object persists across scene loads, so its Update keeps pumping the event system
        // after the home scene replaces this one.
        DontDestroyOnLoad(gameObject);
        // Awake runs before Start, so the [ObjectSystem] classes in this assembly, such as
        // GameControllerComponentAwakeSystem, are registered before Start adds any component.
        Game.EventSystem.Add(typeof(Init).Assembly);
    }

    private async void Start()
    {
        // The config comes first: NetOuterComponent's and the heartbeat's Awake read it.
        using (HttpClient http = new HttpClient())
        {
            // Each download is awaited before the next begins. A failed request throws and ends
            // Start before any component has been added.
            ClientStaticConfig.Instance = JsonMapper.ToObject<ClientStaticConfig>(await http.GetStringAsync(GlobalDefine.GetClientStaticConfigUrl()));
            MapConfigMgr.BeginInit(await http.GetStringAsync(GlobalDefine.GetClientMapConfigUrl()));
            ActivityConfigMgr.Load(await http.GetStringAsync(GlobalDefine.GetClientActivityConfigUrl()));
        }
        Game.Scene.AddComponent<NetOuterComponent>();
        Game.Scene.AddComponent<SessionComponent>();
        Game.Scene.AddComponent<GamerComponent>();
        // Its awake system sets GameControllerComponent.Instance and puts curGameState at
        // BACKMAINPAGE.
        Game.Scene.AddComponent<GameControllerComponent>();

        ClientStaticConfig config = ClientStaticConfig.Instance;
        // Each kind is a key prefix. A kind whose order list names nothing in adManagers creates
        // nothing.
        StartAds("Banner", config.OrderADBanner);
        StartAds("FullScreen", config.OrderADFullScreen);
        StartAds("Reward", config.OrderADReward);
        StartAds("Interstitial", config.OrderADInterstitial);
        // Runs only after all the listed ad managers have been created.
        AdMgrHelper.Init();
        VoiceChatController.ins.InitSDK();

        // The handler is attached before the login call, so a connection that drops during login
        // still reaches it.
        Game.Scene.GetComponent<NetOuterComponent>().SessionDropped += LoginHelper.OnSessionDropped;
        await LoginHelper.OnLoginAsync();
        // The heartbeat is added only after OnLoginAsync has stored the session it calls on.
        Game.Scene.AddComponent<HeartBeatComponent>();
        // The scene load is started but not awaited; Start ends here.
        SceneManager.LoadSceneAsync("GameLogin");
    }

    private void Update()
    {
        Game.EventSystem.Update();
    }

    /// <summary>
    /// For example, kind Reward with the name KS builds the key "Reward KS" and calls
    /// Make&lt;KSRewardADMgr&gt;. A name missing from the table is skipped silently.
    /// </summary>
    private static void StartAds(string kind, List<string> order)
    {
        foreach (string name in order)
        {
            if (adManagers.TryGetValue(kind + " " + name, out Action make))
            {
                make();
            }
        }
    }

    /// <summary>
    /// Creates a manager only while CADManager&lt;T&gt;.Instance is null. The manager gets its own
    /// GameObject named after the type, is kept across scenes, and then initialises its SDK.
    /// </summary>
    private static void Make<T>() where T : CADManager<T>
    {
        if (CADManager<T>.Instance == null)
        {
            T manager = new GameObject(typeof(T).Name).AddComponent<T>();
            DontDestroyOnLoad(manager.gameObject);
            manager.InitSDK();
        }
    }
}
