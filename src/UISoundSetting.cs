/*
 * Lets the player set music and sound volume and leave a match early. The sliders load their
 * values from LocalDB, and each change saves the value and applies it to CameraController or
 * AudioManager when that instance exists. MiddleExitGame blocks exit while GameController.exitTime
 * is above 0; otherwise it shows an ad, marks the player failed and returns to main.
 */
using DG.Tweening;
using ETModel;
using UnityEngine;
using UnityEngine.UI;

public class UISoundSetting : BaseUI
{
    [SerializeField] private Slider bgmSlider;
    [SerializeField] private Slider soundSlider;

    // 退出游戏提示内容
    protected TipContent.TipData m_tipData;
    protected bool isTip;

    protected override void Start()
    {
        base.Start();

        // The values are set before the listeners below are attached, so loading them does not
        // trigger those listeners' save and apply.
        bgmSlider.value = LocalDB.GetSoundVolume(SoundType.BGM);
        soundSlider.value = LocalDB.GetSoundVolume(SoundType.Sound);
        bgmSlider.onValueChanged.RemoveAllListeners();
        soundSlider.onValueChanged.RemoveAllListeners();
        bgmSlider.onValueChanged.AddListener((float value) => { SliderValueChange(true); });
        soundSlider.onValueChanged.AddListener((float value) => { SliderValueChange(false); });

        m_tipData = new TipContent.TipData();
    }

    private void SliderValueChange(bool isBGM)
    {
        if (isBGM)
        {
            LocalDB.SetSoundVolume(SoundType.BGM, bgmSlider.value);
            if (CameraController.s_Instance != null)
                CameraController.s_Instance.BgmSetting(bgmSlider.value, false);
        }
        else
        {
            if (AudioManager.s_Instance != null)
                AudioManager.s_Instance.SoundSetting(soundSlider.value);

            LocalDB.SetSoundVolume(SoundType.Sound, soundSlider.value);
        }
    }

    public void MiddleExitGame()
    {
        var time = GameController.Instance.exitTime;
        if (time > 0)
        {
            // isTip ignores repeat taps until the second tip shows half a second later. That tip
            // shows the seconds read at the tap.
            if (!isTip)
            {
                isTip = true;
                m_tipData.setValues("现在退出太早了，再和队友尝试通关吧", Color.red, FontStyle.Bold);
                MsgFacade.SendMsg(MsgType.ShowTipNew, m_tipData);
                DOTween.Sequence().AppendInterval(0.5f).OnComplete(() =>
                {
                    m_tipData.setValues("还有" + time + "秒可以退出", Color.red, FontStyle.Bold);
                    MsgFacade.SendMsg(MsgType.ShowTipNew, m_tipData);
                    isTip = false;
                }).SetAutoKill();
            }
        }
        else
        {
            AdMgrHelper.ShowAD(ClientStaticConfig.Instance.MiddleExitGame);
            ETModel.GameControllerComponentSystem.MySelfFailed(GameControllerComponent.Instance);
            GameController.Instance.BackToMain();
        }
    }
}
