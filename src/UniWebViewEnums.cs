/// <summary>
/// Orientation and transition-edge options for the UniWebView web view.
/// </summary>
public enum UniWebViewOrientation {
	Portrait,
	LandScape
}

public enum UniWebViewTransitionEdge {
	None,
	Top,
	Left,
	Bottom,
	Right
}
