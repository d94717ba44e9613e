/*
 * Holds scene-wide settings in one instance kept across scene loads and reached through the static
 * Instance: prefabs, the player shader, the body and hand colour of each colour entry, skill draw
 * settings and audio switches. AllColorUnlock reads each non-default colour's unlock state from
 * LocalDB.
 */
using System.Collections.Generic;
using UnityEngine;
using ETModel;

public class GlobalData : MonoBehaviour
{
    public static GlobalData Instance;
    public static bool isConnect = false;
    public GameObject playerPrefabe;
    public GameObject controlPagePrefabe;
    public GameObject propManager;

    [Tooltip("玩家颜色")]
    public List<ColorData> colorsData;
    public List<SkillDrawData> skillDrawDatas;

    public Shader PlayerShader;

    public bool EnableMicrophone = true;
    public bool EnableVoice = true;

    private void Awake()
    {
        // Only the first instance is stored and kept across scene loads; a later one removes itself.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public bool AllColorUnlock()
    {
        foreach (var item in colorsData)
        {
            if (item.colorType != ColorType.Default)
            {
                if (!LocalDB.GetColorState($"lock_color_{item.Id}"))
                {
                    return false;
                }
            }
        }
        return true;
    }
}

[System.Serializable]
public class ColorData
{
    /// <summary>
    /// Id builds the LocalDB key AllColorUnlock checks. Actor indexes colorsData by list position,
    /// not by Id.
    /// </summary>
    public int Id;
    public ColorType colorType;
    public Color bodyColor;
    public Color handColor;
}

[System.Serializable]
public class SkillDrawData
{
    [Header("技能种类")]
    public List<SkillType> skillTypes;
    [Header("技能数量")]
    public int Num;
}
