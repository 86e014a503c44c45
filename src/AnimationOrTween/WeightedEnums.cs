namespace AnimationOrTween
{
	/// <summary>
	/// Used for tweening -- direction determines whether the animation plays forward or reverse.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// The sign gives the direction. 0 means neither and leaves the choice to the current
		/// state.
		/// </summary>
		Reverse = -1,	// Play the animation from end to beginning
		Toggle = 0,		// Play the animation forward if reversed, reverse if forward or completely stopped
		Forward = 1,	// Play the animation from beginning to end
	}

	/// <summary>
	/// Enable condition specifies when something should be active.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,		// Do not enabled based on the condition
		EnableThenPlay = 1,	// Enable this object, then play the animation(s) regardless of the state
		IgnoreDisabledState = 2,	// Play the animation as long as the state is active - don't check if it's disabled
	}

	/// <summary>
	/// Disable condition specifies when something should be inactive.
	/// Note that it is recommended to use DisableAfterReverse insted of DisableAfterForward if you have a Reverse animation assigned!
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Matches Direction's signs: -1 disables after a reverse play, 1 after a forward play.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Values start at 0 in declaration order. Unity stores enums as numbers, so reordering changes
	/// what saved fields mean.
	/// </summary>
	public enum Trigger
	{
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
		OnSelectFalse,
	}
}
