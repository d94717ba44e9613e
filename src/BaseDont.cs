/*
 * Holds the BtnDont buttons under this object, inactive ones included, so a button can be
 * addressed by its list position and marked touched through IsTouch. GetBtnDontListIndex returns 0
 * for a button not in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseDont : MonoBehaviour
{
    public static BaseDont s_Instance;

    List<BtnDont> btnDontList;
    void Start()
    {
        s_Instance = this;
        btnDontList = new List<BtnDont>(GetComponentsInChildren<BtnDont>(true));
    }

    public int GetBtnDontListIndex(BtnDont btnDont)
    {
        int i = 0;
        foreach (var item in btnDontList)
        {
            if (btnDont == item)
            {
                return i;
            }
            i++;
        }
        return 0;
    }

    public void IsTouch(int index)
    {
        btnDontList[index].IsTouch();
    }
}
