/// <summary>
/// Where a gui element sits in its parent's rect (or the screen): rows top, middle, bottom; columns left, center, right.
/// </summary>
public enum MTGuiAlignment
{
	TopLeft, Top, TopRight,
	MIDDLE_LEFT, Center, MIDDLE_RIGHT,
	BOTTOM_LEFT, Bottom, BOTTOM_RIGHT,

	TOPLEFT = TopLeft,
	TOP_RIGHT = TopRight,
	LEFTMIDDLE = MIDDLE_LEFT,
	CENTER = Center, MIDDLECENTER = Center, Middle = Center,
	MIDDLERIGHT = MIDDLE_RIGHT, RIGHT = MIDDLE_RIGHT,
	BOTTOM_CENTER = Bottom, BOTTOMCENTER = Bottom, BottomCenter = Bottom, CenterBottom = Bottom,
	BOTTOMRIGHT = BOTTOM_RIGHT, alBottomRight = BOTTOM_RIGHT,
}

/// <summary>
/// State of a button: Normal (untouched), Active (held), Select (released on it, for one update).
/// </summary>
public enum MTGuiState
{
	Normal, Active, Select,

	NONE = Normal,
	ACTIVE = Active, ONTOUCH = Active, PRESSED = Active,
	ONCLICK = Select, RELEASED = Select,
}
