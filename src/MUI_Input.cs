using UnityEngine;

/// <summary>
/// The touch input's state: the drag of this frame and the pressed object.
/// </summary>
public class MUI_Input
{
    public static bool drag;
    public static Vector2 vDrag;
    public static GameObject MUIObject;
}
