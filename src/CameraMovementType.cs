/// <summary>
/// Enumerates three camera movement types, with default values 0, 1 and 2.
/// </summary>
public enum CameraMovementType
{
    Normal,
    Dynamic,
    Towars
}
