/// <summary>
/// Enumerates camera input sources: left, right or both mouse buttons, scroll, touch, or all.
/// </summary>
public enum CameraMouseInputType
{
    LeftMouse,
    RightMouse,
    LeftAndRight,
    MouseScroll,
    MobileTouch,
    All
}
