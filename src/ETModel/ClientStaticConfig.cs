/*
 * Holds client settings as public fields reached through the static Instance, with no loading
 * logic of its own. Other code reads it for the heartbeat interval, the asset bundle server root,
 * microphone counts and the level count. Fields with initialisers keep those values until
 * something overwrites them, so the five ad-kind switches start on, the ad order lists start empty
 * and the voice counts start at 3, 3 and 10. Instance has to be assigned before any of those
 * readers run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
    public class ClientStaticConfig
    {
        /// <summary>
        /// Starts as null. GetAssetBundleServerUrl, the heartbeat awake system, LocalDB's
        /// microphone methods and the level success handler all dereference it, so each of them
        /// throws a NullReferenceException until it is set.
        /// </summary>
        public static ClientStaticConfig Instance;
        /// <summary>
        /// 版号开关
        /// </summary>
        public bool VersionEnable;
        public bool ServerDown;
        public string GameServerAdress;
        public int Protocol;
        /// <summary>
        /// Copied once into each HeartBeatComponent when it wakes. It is then compared with a timer
        /// fed by unscaled frame seconds, so it is measured in seconds.
        /// </summary>
        public int HeartBeatInterval;
        public float UploadInterval;
        /// <summary>
        /// GetAssetBundleServerUrl appends "/Android/" straight after this value, so a trailing
        /// slash here would produce a double slash.
        /// </summary>
        public string ResourceAdress;
        public string GameUrl;

        /// <summary>
        /// 开入口屏
        /// </summary>
        public int EnableGameLoginAD;
        /// <summary>
        /// 通过次数
        /// </summary>
        public int EnableADCount;
        /// <summary>
        /// 结束广告
        /// </summary>
        public int EnableADEndReport;
        /// <summary>
        /// 开局广告
        /// </summary>
        public int EnableInGameAD;
        /// <summary>
        /// 回房间广告
        /// </summary>
        public int EnableInRoomAD;
        /// <summary>
        /// 开商店
        /// </summary>
        public int EnableShopAD;
        public int EnableReturnGameLoginAD;
        /// <summary>
        /// 开返回广告
        /// </summary>
        public int EnableReturnButtonAD;
        /// <summary>
        /// 开外观配件
        /// </summary>
        public int EnableSuitAD;
        public int EnablePetEventAD;
        /// <summary>
        /// 开技能试用
        /// </summary>
        public int EnablePettryAD;
        /// <summary>
        /// 开启局ad
        /// </summary>
        public int EnableDmmInGameAd;
        /// <summary>
        /// 开重生AD
        /// </summary>
        public int EnableDmmDieAd;
        /// <summary>
        /// 开通关AD
        /// </summary>
        public int EnableDieTaskDoneAD;
        public int EnableDieDiscussAD;
        /// <summary>
        /// 关卡结束时
        /// </summary>
        public int EnableEndUIAD;
        /// <summary>
        /// 关卡切换
        /// </summary>
        public int EnableLevelSwitchAD;
        /// <summary>
        /// 开启返回游戏大厅ab
        /// </summary>
        public int EnableBackToGamelogin;
        public int EnableGamelogin;
        /// <summary>
        /// 开启成就按钮
        /// </summary>
        public int OpenAchievementAD;
        /// <summary>
        /// 开启商店按钮
        /// </summary>
        public int OpenShopAD;
        /// <summary>
        /// 是否开中途退出
        /// </summary>
        public int MiddleExitGame;
        /// <summary>
        /// 是否开退出键
        /// </summary>
        public int SystemExitGame;

        public int TestAD;
        public int MetaBannerADInterval;
        public int MetaInterADInterval;
        public int MetaFullScreenADInterval;
        public int EnableTaskDoneAD;
        public int EnableDieAD;

        /// <summary>
        /// 广告开关
        /// </summary>
        public bool EnableADBanner = true;
        /// <summary>
        /// Like EnableADBanner above, these per-kind ad switches start true and stay on unless the
        /// loaded settings turn them off.
        /// </summary>
        public bool EnableADFullScreen = true;
        public bool EnableADReward = true;
        public bool EnableADInterstitial = true;
        public bool EnableADSplash = true;        
        /// <summary>
        /// The order lists start empty rather than null, so code can iterate them before any
        /// settings are applied.
        /// </summary>
        public List<string> OrderADBanner = new List<string>();
        public List<string> OrderADFullScreen = new List<string>();
        public List<string> OrderADReward = new List<string>();
        public List<string> OrderADInterstitial = new List<string>();
        public List<string> OrderADSplash = new List<string>();

        public int ChatType;
        public VoiceChatMgr.VoiceChatMgrConfig VoiceChatMgr;

        /// <summary>
        /// This is the stored microphone use count that GetMicrophoneUseNum returns when nothing
        /// has been saved yet and EnableDayFreeVoice is false.
        /// </summary>
        public int MicDefaultNumber = 3;
        public int VoiceNumber = 3;
        /// <summary>
        /// When LocalDB's lifetime microphone count reaches this value, the permanent microphone
        /// flag is set. With the default of 10, that happens on the tenth positive
        /// SetMicrophoneUseNum call.
        /// </summary>
        public int PermanentVoiceNumber = 10;
        public int FreeVoiceNumber;
        /// <summary>
        /// When true, the default microphone use count becomes 0, and a daily reset in
        /// SetDayMicrophoneNum stores the given count instead of 0.
        /// </summary>
        public bool EnableDayFreeVoice;

        public int SkillTenDrawADNum = 10;

        /// <summary>
        /// 关卡数量总数
        /// </summary>
        public int LevelNumber = 2;
        public bool EnableOperationCheck = true;

        public bool IOSCheck;
    }
}
