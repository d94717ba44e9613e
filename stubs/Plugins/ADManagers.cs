// Stands in for the ad plugin's CSJ, GDT and ADUnion network managers: no network has an ad.

public class CSJBannerADMgr : CADManager<CSJBannerADMgr>
{
    /// <summary>
    /// Each manager here sets only its style and network. Loading and showing fall to this stub's
    /// CADManager, so no CSJ, GDT or ADUnion SDK is ever called, where the plugin's managers drive
    /// those SDKs.
    /// </summary>
    public override EADStyle ADStyle { get { return EADStyle.Banner; } }
    public override EADSDKType SDKType { get { return EADSDKType.CSJBanner; } }
}

public class GDTBannerADMgr : CADManager<GDTBannerADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.Banner; } }
    public override EADSDKType SDKType { get { return EADSDKType.GDTBanner; } }
}

public class ADUnionBannerADMgr : CADManager<ADUnionBannerADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.Banner; } }
    public override EADSDKType SDKType { get { return EADSDKType.ADUnionBanner; } }
}

public class CSJRewardADMgr : CADManager<CSJRewardADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.RewardVideo; } }
    public override EADSDKType SDKType { get { return EADSDKType.CSJReward; } }
}

public class GDTRewardADMgr : CADManager<GDTRewardADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.RewardVideo; } }
    public override EADSDKType SDKType { get { return EADSDKType.GDTReward; } }
}

public class ADUnionVideoADMgr : CADManager<ADUnionVideoADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.RewardVideo; } }
    public override EADSDKType SDKType { get { return EADSDKType.ADUnionVideo; } }
}

public class CSJFullscreenADMgr : CADManager<CSJFullscreenADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.FullScreenVideo; } }
    public override EADSDKType SDKType { get { return EADSDKType.CSJFullscreen; } }
}

public class GDTInterADMgr : CADManager<GDTInterADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.Interstitial; } }
    public override EADSDKType SDKType { get { return EADSDKType.GDTInter; } }
}

public class ADUnionInterstitialADMgr : CADManager<ADUnionInterstitialADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.Interstitial; } }
    public override EADSDKType SDKType { get { return EADSDKType.ADUnionInter; } }
}

public class CSJInterstitialADMgr : CADManager<CSJInterstitialADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.Interstitial; } }
    public override EADSDKType SDKType { get { return EADSDKType.CSJInterstitial; } }
}

public class CSJNewInterstitialADMgr : CADManager<CSJNewInterstitialADMgr>
{
    public override EADStyle ADStyle { get { return EADStyle.Interstitial; } }
    public override EADSDKType SDKType { get { return EADSDKType.CSJNewInterstitial; } }
}
