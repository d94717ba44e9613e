/*
 * Lists the BtnPlayer buttons under this object, inactive ones included, and forwards PlayerScale
 * to the button at a given index. GetBtnPlayerListIndex gives a button's list position, or 0 when
 * it is absent; BtnPlayer puts this index in its broadcasts.
 */
using System.Collections.Generic;
using UnityEngine;

public class BasePlayer : MonoBehaviour
{
    public static BasePlayer s_Instance;

    List<BtnPlayer> _btnPlayerList;

    void Start()
    {
        s_Instance = this;
        _btnPlayerList = new List<BtnPlayer>(GetComponentsInChildren<BtnPlayer>(true));
    }

    public int GetBtnPlayerListIndex(BtnPlayer btnPlayer)
    {
        int i = 0;
        foreach (var item in _btnPlayerList)
        {
            if (btnPlayer.Equals(item))
            {
                return i;
            }
            i++;
        }
        return 0;
    }

    public void PlayerScale(int index, bool isExit, Actor actor)
    {
        _btnPlayerList[index].PlayerScale(isExit, actor);
    }
}
