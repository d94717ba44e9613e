/*
 * Gives every horizontal (NumberBoxHl) and vertical (NumberBoxVl) box under this object a numeric
 * index and routes actor add, remove and lookup calls to them. Start numbers each kind separately
 * from 0, in the order GetComponentsInChildren returns them with inactive children included, and
 * publishes the instance through s_Instance. Box lookups return 0 when a box is not found, actor
 * lookups return -1, and AddMoveBox uses the index directly as a dictionary key.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseBox : MonoBehaviour
{
    public static BaseBox s_Instance;

    /// <summary>
    /// Keys run 0..n-1 in discovery order; they are the indices callers pass in and get back.
    /// </summary>
    Dictionary<int, NumberBoxVl> numberBoxVlDics;
    Dictionary<int, NumberBoxHl> numberBoxHlDics;

    void Start()
    {
        s_Instance = this;

        int i = 0;

        numberBoxHlDics = new Dictionary<int, NumberBoxHl>();
        numberBoxVlDics = new Dictionary<int, NumberBoxVl>();

        List<NumberBoxVl> vlBoxes = new List<NumberBoxVl>(GetComponentsInChildren<NumberBoxVl>(true));
        foreach (var vl in vlBoxes) //竖版
        {
            numberBoxVlDics.Add(i++, vl);
        }

        // Vertical and horizontal boxes are numbered independently, so index 0 exists in both
        // dictionaries.
        i = 0;
        List<NumberBoxHl> hlBoxes = new List<NumberBoxHl>(GetComponentsInChildren<NumberBoxHl>(true));
        foreach (var hl in hlBoxes) //横板
        {
            numberBoxHlDics.Add(i++, hl);
        }

    }

    public int GetNumberBoxHlIndex(NumberBoxHl numberBoxHl)
    {
        foreach (var entry in numberBoxHlDics)
        {
            if (entry.Value == numberBoxHl)
            {
                return entry.Key;
            }
        }
        // An unknown box also returns 0, the same value as the first box.
        return 0;
    }

    public int ContainActor(Actor actor)
    {
        foreach (var entry in numberBoxHlDics)
        {
            if (entry.Value.ContainActor(actor))
            {
                return entry.Key;
            }
        }
        // -1 means no horizontal box holds the actor.
        return -1;
    }


    public int ContainAcotrVl(Actor actor)
    {
        foreach (var entry in numberBoxVlDics)
        {
            if (entry.Value.ContainActor(actor))
            {
                return entry.Key;
            }
        }
        return -1;
    }

    public int GetNumberBoxVlIndex(NumberBoxVl numberBoxVl)
    {
        foreach (var entry in numberBoxVlDics)
        {
            if (entry.Value == numberBoxVl)
            {
                return entry.Key;
            }
        }
        return 0;
    }

    public void AddMoveBox(int index, Actor actor, BoxType type, bool isRight = false)
    {
        switch (type)
        {
            case BoxType.BoxHl:
                // The Dictionary indexer throws KeyNotFoundException for an index outside 0..n-1.
                numberBoxHlDics[index].AddPlayer(isRight, actor);
                break;
            case BoxType.BoxVl:
                numberBoxVlDics[index].AddPlayer(actor);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// index is not used: every box of the given kind is asked to remove the actor, stopping at the
    /// first that reports it did.
    /// </summary>
    public void RemoveBox(int index,Actor actor,BoxType boxType)
    {
        switch (boxType)
        {
            case BoxType.BoxHl:
                foreach (var item in numberBoxHlDics.Values)
                {
                    if (item.RemovePlayer(actor))
                    {
                        return;
                    }
                }
                break;
            case BoxType.BoxVl:
                foreach (var item in numberBoxVlDics.Values)
                {
                    if (item.RemovePlayer(actor))
                    {
                        return;
                    }
                }
                break;
            default:
                break;
        }
    }
}
