// Stand-in for the EasyTouch plug-in's touch events (not the plug-in): the host raises start, down and up for a touch on a UI element.
using UnityEngine;

public class Gesture
{
    public GameObject pickedUIElement;
    public Vector2 position;
}

public class EasyTouch
{
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;

    public static void RaiseTouchStart(Gesture g)
    {
        On_TouchStart?.Invoke(g);
    }

    public static void RaiseTouchDown(Gesture g)
    {
        On_TouchDown?.Invoke(g);
    }

    public static void RaiseTouchUp(Gesture g)
    {
        On_TouchUp?.Invoke(g);
    }
}
