/*
 * Holds a flag that starts false in Awake and becomes true through IsTouch.
 */
using UnityEngine;

public class ElectricitySync : MonoBehaviour
{
    public bool isElectricity;

    protected void Awake()
    {
        isElectricity = false;    
    }

    //碰到电力
    public void IsTouch()
    {
        isElectricity = true;
    }
}
