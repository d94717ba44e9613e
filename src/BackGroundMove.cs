/*
 * Slides the "Back" child sideways against the main camera, using the x range between the MinPos
 * and MaxPos children.
 */
using UnityEngine;

public class BackGroundMove : MonoBehaviour
{
    private Transform cameraTrans;
    private Transform backTrans;

    private float minX;
    private float maxX;
    private float maxDistanceX;

    private float cameraX;
    private float percent;

    void Awake()
    {
        Transform minPos = transform.Find("MinPos");
        Transform maxPos = transform.Find("MaxPos");
        minX = minPos.position.x;
        maxX = maxPos.position.x;
        maxDistanceX = maxX - minX;
        
        backTrans = transform.Find("Back");


        cameraTrans = Camera.main.transform;
    }

    void Update()
    {
       cameraX = cameraTrans.position.x;
       percent = (cameraX - minX) / maxDistanceX;
       // At percent 0 the background sits 5 units right of the camera, at percent 1 it sits 5
       // units left, and halfway it is centred on the camera. y and z are pinned to 0.
       backTrans.position = new Vector3(cameraX-percent*10+5, 0, 0);
    }
}
