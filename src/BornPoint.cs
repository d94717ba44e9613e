/*
 * Holds the level's spawn point transforms behind a static instance set in Awake and hides them.
 * It returns the spawn position for an index, with z forced to -0.5.
 */
using System.Collections.Generic;
using UnityEngine;

public class BornPoint : MonoBehaviour
{

    public static BornPoint s_Instance;

    [SerializeField]
    private List<Transform> bornPoints = new List<Transform>();


    private void Awake()
    {
        BornPoint.s_Instance = this;
        foreach (Transform point in bornPoints)
        {
            point.gameObject.SetActive(false);
        }
    }


    public Vector3 GetPosion(int index)
    {
        // A null or destroyed entry gives Vector3.zero; an index outside the list throws.
        if (bornPoints[index] != null)
        {
            // The z change is written back to the point's transform, so it persists.
            bornPoints[index].position = new Vector3(bornPoints[index].position.x, bornPoints[index].position.y, -0.5f);
            return bornPoints[index].position;
        }
        return UnityEngine.Vector3.zero;
    }
}
