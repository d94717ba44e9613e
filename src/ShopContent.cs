/*
 * Switches between two shop pages with tab buttons. Setting CurType first disables the previous
 * page and resets its tab to white, then shows the new page and paints its tab with the pressed
 * colour. Enabling the shop opens the skill page and shows the red dot, which is hidden once the
 * colour-and-voice page is opened.
 */
using ETModel;
using UnityEngine;
using UnityEngine.UI;

public class ShopContent : MonoBehaviour {
    [SerializeField]
    private Button c_v_Btn,
                    s_Btn;
    [SerializeField]
    private GameObject shop_C_V,
                        shop_S,
                        redPoint;

    private enum PanelType {
        None,// 默认关闭页面
        ColorAndVoice,// 颜色与音乐页面
        SkillProp// 技能页面
    }
    private PanelType curType;
    private PanelType CurType {
        get {
            return curType;
        }
        set {
            // Reads the old value through CurType before curType is overwritten; the first time it
            // is None, which disables nothing.
            DisablePanel (CurType);// 先禁用上一个页面
            curType = value;
            switch (curType) {
                
                case PanelType.ColorAndVoice:
                    shop_C_V.SetActive (true);
                    // Both tabs take their highlight from s_Btn's pressed colour.
                    c_v_Btn.image.color = s_Btn.colors.pressedColor;
                    if (redPoint.activeSelf) {
                        redPoint.SetActive (false);
                    }
                    break;
                case PanelType.SkillProp:
                    shop_S.SetActive (true);                   
                    s_Btn.image.color = s_Btn.colors.pressedColor;                   
                    break;
            }
        }
    }

    private void OnEnable () {
        CurType = PanelType.SkillProp;
        if (!redPoint.activeSelf) {
            redPoint.SetActive (true);
        }
    }
    /// <summary>
    /// The int is cast to PanelType: 1 opens colour and voice, 2 opens skills, while 0 and any
    /// other value change nothing.
    /// </summary>
    public void OnClick (int _type) {
        PanelType type = (PanelType)_type;
        switch (type) {
            case PanelType.None:
                break;
            case PanelType.ColorAndVoice:
                CurType = type;
                break;
            case PanelType.SkillProp:
                CurType = type;
                break;
        }
    }
    

    void DisablePanel (PanelType type) {
        switch (type) {
            case PanelType.None:
                break;
            case PanelType.ColorAndVoice:
                shop_C_V.SetActive (false);
                c_v_Btn.image.color = Color.white;
                break;
            case PanelType.SkillProp:
                s_Btn.image.color = Color.white;
                shop_S.SetActive (false);
                break;
        }
    }
}
