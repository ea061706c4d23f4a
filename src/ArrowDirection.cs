/// <summary>
/// Where the tutorial guide arrow sits relative to the button it points at: TopLeft sits above
/// and left of it pointing down-right, BottomRight below and right of it pointing up-left.
/// </summary>
public enum ArrowDirection
{
	TopLeft,
	BottomRight,
}
