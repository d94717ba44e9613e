/*
 * Numbers the active BoxCollider2D components under this object from 0 and lets BtnOff switch one
 * off by that number; GetColliderIndex maps a collider back to its number.
 */
using System.Collections.Generic;
using UnityEngine;

public class BtnCountDown : MonoBehaviour
{
    protected Collider2D coll;
    public static BtnCountDown s_Instance;

    Dictionary<int, BoxCollider2D> btnDics;

    void Start()
    {
        s_Instance = this;
        int i = 0;
        var colliders = GetComponentsInChildren<BoxCollider2D>();
        btnDics = new Dictionary<int, BoxCollider2D>();
        foreach (var item in colliders)
        {
            btnDics.Add(i++, item);
        }
    }


    public void BtnOff(int index)
    {
        if (btnDics.ContainsKey(index))
        {
            // Hides the object of the second SpriteRenderer found from the collider downward, then
            // disables the collider and drops its entry, so a repeat call with the same index does
            // nothing.
            btnDics[index].GetComponentsInChildren<SpriteRenderer>()[1].gameObject.SetActive(false);
            btnDics[index].enabled = false;
            btnDics.Remove(index);
        }
    }

    public int GetColliderIndex(BoxCollider2D _collider)
    {
        foreach (var item in btnDics)
        {
            if (_collider == item.Value)
            {
                return item.Key;
            }
        }
        // Also returns 0 for a collider that was never listed or has been switched off.
        return 0;
    }
}
