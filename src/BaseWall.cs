/*
 * Lists the BtnWall buttons under this object, inactive ones included, so WallScale can be applied
 * by index. GetBtnWallListIndex returns a button's list position, or 0 if it is not listed, and
 * BtnWall sends that index in its messages.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseWall : MonoBehaviour
{
    public static BaseWall s_Instance;

    List<BtnWall> btnWallList;

    void Start()
    {
        s_Instance = this;

        btnWallList = new List<BtnWall>(GetComponentsInChildren<BtnWall>(true));
    }

    public int GetBtnWallListIndex(BtnWall btnWall)
    {
        int i = 0;
        foreach (var item in btnWallList)
        {
            if (btnWall == item)
            {
                return i;
            }
            i++;
        }
        return 0;
    }

    public void WallScale(int index, bool _isBack)
    {
        btnWallList[index].WallScale(_isBack);
    }


}
