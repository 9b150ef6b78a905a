/// <summary>
/// Where a map walker's speech bubble sits beside the figure.
/// </summary>
public enum SpeakLocation
{
    RightTop,
    LeftBottom,
    RightBottom,
    LeftTop,
}
