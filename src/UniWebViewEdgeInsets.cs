using System;

/// <summary>
/// Represents a padding for UniWebView.
/// UniWebView can use this to setup an insect so that the web view will not occupy the whole
/// UnityView. The creation and reloading process will consider this insect when calculate the
/// size of the web view itself.
/// </summary>
/// An example:
/// <code>
/// 	// Give an insect just like view's padding in Android
///		// This will setup a view of 100 pixels width left padding. 
/// 	var insets = new UniWebViewEdgeInsets(0, 100, 0, 0);        
/// 
/// 	// Set the inset. This should be called before creation.
/// 	webview.insets = insets;
/// 
/// 	// Create the webview.
/// 	webview.Show();
/// 
/// 	// Later, change the inset. Should call reload to make it effective 
///		// if webview is created before.
/// 	webview.insets = new UniWebViewEdgeInsets((int)(Screen.height * 0.5f), 0, 0, 0);
/// 	webview.Reload();
/// </code>

[Serializable]
public class UniWebViewEdgeInsets
{
	/// <summary>
	/// The inset size of top side, in Unity space.
	/// 
	/// The original point is at left-top corner.
	/// </summary>
	public int top = 0;

	/// <summary>
	/// The inset size of left side, in Unity space.
	/// 
	/// The original point is at left-top corner.
	/// </summary>
	public int left = 0;

	/// <summary>
	/// The inset size of bottom side, in Unity space.
	/// 
	/// The original point is at left-top corner.
	/// </summary>
	public int bottom = 0;

	/// <summary>
	/// The inset size of right side, in Unity space.
	/// 
	/// The original point is at left-top corner.
	/// </summary>
	public int right = 0;

	/// <summary>
	/// Init an instance of <see cref="UniWebViewEdgeInsets"/>.
	/// </summary>
	/// <param name="aTop">The inset size of top side.</param>
	/// <param name="aLeft">The inset size of left side.</param>
	/// <param name="aBottom">The inset size of bottom side.</param>
	/// <param name="aRight">The inset size of right side.</param>
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}

	/// <summary>
	/// Returns a hash code for this instance.
	/// </summary>
	/// <returns>
	/// A hash code for this instance.
	/// </returns>
	public override int GetHashCode ()
	{
		// Equal insets always have equal sums, so this agrees with Equals. Different insets can
		// share a hash, e.g. (0,100,0,0) and (100,0,0,0) both give 100, and Equals still tells
		// them apart.
		return (top + left + bottom + right).GetHashCode ();
	}

	/// <summary>
	/// Compute if this edge inset is equal to another edge inset object.
	/// </summary>
	/// <returns><c>true</c> if this instance is equal to the other edge inset; otherwise, <c>false</c>.</returns>
	/// <param name="obj">The target edge inset object to compare with this instance.</param>
	public override bool Equals (object obj)
	{
		// Exact runtime types are compared, so an instance never equals one of a derived class,
		// even with the same four values.
		if (obj == null || this.GetType () != obj.GetType ())
			return false;
		
		UniWebViewEdgeInsets inset = (UniWebViewEdgeInsets)obj;
		return (top == inset.top &&
			left == inset.left &&
				bottom == inset.bottom &&
				right == inset.right);
	}

	/// <summary>
	/// Compute if equal of the two edge insets.
	/// </summary>
	/// <param name="inset1">First inset.</param>
	/// <param name="inset2">Second inset.</param>
	public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		// ReferenceEquals is needed because == here would call this operator again and recurse.
		// Two nulls are equal; null and an instance are not.
		if (ReferenceEquals (inset1, null))
			return ReferenceEquals (inset2, null);
		// inset1 is non-null here; Equals returns false for a null inset2.
		return inset1.Equals (inset2);
	}

	/// <summary>
	/// Compute if not equal of the two edge insets.
	/// </summary>
	/// <param name="inset1">First inset.</param>
	/// <param name="inset2">Second inset.</param>
	public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		// Defined through == so both operators always agree.
		return !(inset1 == inset2);
	}
}
