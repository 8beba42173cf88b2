/*
 * Reads the screen's height-to-width ratio at start, then sets the canvas scaler's match mode and
 * the main camera's orthographic size so the UI and world view fit the device shape.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasFollowDevice : MonoBehaviour
{
    public float BoardWidth = 10;
    public float BoardHeight = 10;

    // Start is called before the first frame update
    void Start()
    {
        CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
        // Casting height to float avoids integer division; 1920x1080 portrait gives 1.78, so width
        // is matched (0) and the camera gets 9.55.
        float aspectRatio = (float)Screen.height / Screen.width;
        Debug.Log("Aspect = " + aspectRatio);

        if (aspectRatio < 1.5f)
        {
            //Màn hình tỉ lệ ngang
            canvasScaler.matchWidthOrHeight = 1;
        }
        else
        {
            //Màn hình tỉ lệ cao
            canvasScaler.matchWidthOrHeight = 0;
        }
        FixCamSizeFollowScreen();
    }

    [ContextMenu("Fix cam zide follow screen")]
    private void FixCamSizeFollowScreen()
    {
        float aspectRatio = (float)Screen.height / Screen.width;
        // Checked tallest first; exactly 1.8 falls to the 9.55 branch.
        if (aspectRatio > 1.8f)
        {
            Camera.main.orthographicSize = 11.75f;
        }
        else if (aspectRatio > 1.5f)
        {
            Camera.main.orthographicSize = 9.55f;
        }
        else
        {
            Camera.main.orthographicSize = 8.56f;
        }
    }
}
