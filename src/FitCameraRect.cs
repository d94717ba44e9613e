/*
 * Letterboxes or pillarboxes the main camera so the 1136×640 design aspect is kept on any screen.
 * A depth −1 camera that renders nothing fills the borders with black.
 */
using UnityEngine;

public class FitCameraRect : MonoBehaviour
{
    const float developWidth = 1136f;
    const float developHeight = 640f;
    float mDevelopRate;
    float mScreenRate;
    // 摄像机当前比例高与开发比例高的百分比
    float cameraRectHeightRate;
    // 摄像机当前比例宽与开发比例宽的百分比
    float cameraRectWidthRate;

    Camera cam;
	void Awake () 
    {
        mDevelopRate = developHeight / developWidth;
        mScreenRate = (float)Screen.height / Screen.width;
        // Fraction of the screen height that the design aspect uses at full width. For a 1024×768
        // screen this is 640 / (1136/1024 × 768) ≈ 0.751.
        cameraRectHeightRate = developHeight / (developWidth / Screen.width * Screen.height);
        // Fraction of the screen width that the design aspect uses at full height. For 1920×1080
        // this is 1136 / (640/1080 × 1920) ≈ 0.998.
        cameraRectWidthRate = developWidth / (developHeight / Screen.height * Screen.width);
        FitCamera();
        CreateNewCamera();
    }
    // 创建摄像机
    private void CreateNewCamera()
    {
        GameObject go = new GameObject("Camera");
        // Depth −1 draws before the main camera, and with cullingMask 0 it only clears to black,
        // which shows in the bars outside the fitted rect.
        Camera backgroundCam = go.AddComponent<Camera>(); 
        backgroundCam.depth = -1;
        backgroundCam.clearFlags = CameraClearFlags.SolidColor;
        backgroundCam.backgroundColor = Color.black;
        backgroundCam.cullingMask = 0;
    }

    //针对摄像机视图,进行调节摄像机rect
    //以横屏的适配为标板
    void FitCamera()
	{
        cam = Camera.main;
        // Screens relatively taller than 640/1136 get bars top and bottom, with y centred at (1 −
        // rate)/2. For example 1024×768 gives y ≈ 0.124. Wider screens get side bars instead.
        if (mDevelopRate <= mScreenRate)
        {
            cam.rect = new Rect(0, (1 - cameraRectHeightRate) / 2, 1, cameraRectHeightRate);
        }
        else
        {
            cam.rect = new Rect((1 - cameraRectWidthRate) / 2, 0, cameraRectWidthRate, 1);
        }
    }

}
