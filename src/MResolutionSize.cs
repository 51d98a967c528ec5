/*
 * Letterboxes a camera to a reference aspect ratio at startup. Start derives an orthographic size
 * from the screen ratio and turns it into a centered viewport rect, or into a scale when no camera
 * is attached. It then resets the UI camera's size and scale.
 */
using UnityEngine;

public class MResolutionSize :MonoBehaviour
{
    public float m_ResolutionX = 1024; 
    public float m_ResolutionY = 576;
    public float m_OrthographicSize = 1;

	// Use this for initialization
	void Start () {

        // Example: a 1024x576 reference on a 1024x768 screen gives 0.75 * 1.778 = 1.333, so
        // fSizeTmp is 0.75 and the rect has y 0.125 and height 0.75. The Max keeps wider screens
        // at m_OrthographicSize, which gives a full rect.
        float fSize = ((float)Screen.height / (float)Screen.width) * m_ResolutionX / m_ResolutionY * m_OrthographicSize;
        Camera _Cam = Extension.FindChild(UIRoot.list[0], "UICamera") != null ? Extension.FindChild(UIRoot.list[0], "UICamera").camera : camera;
        _Cam.orthographicSize = Mathf.Max(fSize, m_OrthographicSize);

        float fSizeTmp = 1 / _Cam.orthographicSize;
        Rect _R = new Rect(0, (1 - fSizeTmp) / 2, 1, fSizeTmp);
        if (camera != null)
        {
            camera.rect = _R;
        }
        else
        {
            transform.localScale = new Vector3(fSizeTmp, fSizeTmp, 1);
        }
        if (gameObject.layer == 5 && camera != null)
        {
            camera.orthographicSize = 1;
        }
        if (Extension.FindChild(UIRoot.list[0], "UICamera") != null)
        {
            Extension.FindChild(UIRoot.list[0], "UICamera").camera.orthographicSize = 1;

            float _Scale = 1 / UIRoot.list[0].transform.localScale.x * 3.472222E-3f;
            Extension.FindChild(UIRoot.list[0], "UICamera").localScale = new Vector3(_Scale, _Scale, _Scale);
        }
	}
}
