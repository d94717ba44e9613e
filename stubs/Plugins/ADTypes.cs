// Stands in for the ad plugin's enums (ad networks and ad styles) and its ADHandle namespace.

// The network and style of an ad; names appear in analytics event names.
public enum EADSDKType
{
    CSJBanner,
    CSJReward,
    CSJFullscreen,
    CSJInterstitial,
    CSJNewInterstitial,
    GDTBanner,
    GDTReward,
    GDTInter,
    ADUnionBanner,
    ADUnionVideo,
    ADUnionInter,
    MetaAdBanner,
    MetaAdVideo,
    MetaAdFull,
    MetaAdInter,
    KSReward,
    KSFullScreen,
    KSInterstitial,
    OppoAdBanner,
    OppoAdVideo,
    OppoFullscreen,
    OppoAdInter,
}

public enum EADStyle
{
    Banner,
    FullScreenVideo,
    Interstitial,
    RewardVideo,
}

namespace ADHandle
{
    // The plugin's namespace: AdMgrHelper imports it; every type it uses is global here.
}
