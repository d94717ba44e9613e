/*
 * Indexes every Rigidbody2D under this object in order, including inactive ones and one on this
 * object itself. GroundDown waits fallTime, then gives the indexed body a downward velocity of
 * -9.81 and removes it from the map, so each piece drops only once.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using GlobalMessage;

public class FallGround : MonoBehaviour
{

    [Range(0, 3)]
    [SerializeField]
    protected float fallTime;

    protected Rigidbody2D rb;

    [SerializeField]
    private Dictionary<int, Rigidbody2D> fallGroundDic;

    public static FallGround s_Instance;

    // Start is called before the first frame update
    void Start()
    {
        s_Instance = this;
        rb = GetComponent<Rigidbody2D>();
        // GetComponentsInChildren also returns a body on this object itself, which then gets index
        // 0.
        Rigidbody2D[] bodies = GetComponentsInChildren<Rigidbody2D>(true);
        fallGroundDic = new Dictionary<int, Rigidbody2D>();
        int i = 0;
        foreach (Rigidbody2D body in bodies)
        {
            fallGroundDic.Add(i++, body);
        }
    }

    public int GetFallGroundIndex(Rigidbody2D body)
    {
        foreach (var entry in fallGroundDic)
        {
            if (entry.Value == body)
            {
                return entry.Key;
            }
        }
        // An unknown body returns 0, the same value as the first entry.
        return 0;
    }

    public void GroundDown(int index)
    {
        DOTween.Sequence()
            .AppendInterval(fallTime)
            .OnComplete(() =>
            {
                if (fallGroundDic.ContainsKey(index))
                {
                    // Horizontal velocity is kept and vertical velocity is replaced by -9.81.
                    fallGroundDic[index].velocity = new Vector2(fallGroundDic[index].velocity.x, -9.81f);
                    fallGroundDic.Remove(index);
                }
            })
            .SetAutoKill(true);
    }
}
