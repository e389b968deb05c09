/*
 * Static pointer queries that treat any touch or the left mouse button as a press.
 */
using UnityEngine;

public class TouchMouse : MonoBehaviour
{
    private static TouchMouse thisobj;

    public static bool  pointerDown
	{ 
		get
		{
            return Input.touchCount > 0 || Input.GetMouseButton(0);
        }
	}
    private Camera cam;
    private bool prevPointerDown;
    private float touchTime;
    private float touchOffsetLerp;

    public static Vector2 lastTouch;

    void Awake()
    {
        // Caches the camera on this object and registers this component as the static instance.
        cam = gameObject.GetComponent<Camera>();
        prevPointerDown = false;
        touchOffsetLerp = touchTime = 0;
        thisobj = this;
    }

    public static Vector2 pointerPos
    {
        get
        {
            // The mouse position's z is dropped when it is converted to Vector2.
            return Input.mousePosition;
        }
    }

    void Update()
    {
    }
}
