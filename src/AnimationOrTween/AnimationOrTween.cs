/*
 * Direction, disable, enable and trigger options for animation or tween playback.
 */
namespace AnimationOrTween {
	public enum Direction {
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}

	/// <summary>
	/// These values match Direction numerically, so casting Direction.Reverse (-1) gives
	/// DisableAfterReverse.
	/// </summary>
	public enum DisableCondition {
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}

	public enum EnableCondition {
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}

	public enum Trigger {
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse
	}
}
