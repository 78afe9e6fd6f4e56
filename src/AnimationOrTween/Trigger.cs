namespace AnimationOrTween
{
	/// <summary>
	/// All the different types of triggers that are possible.
	/// </summary>

	public enum Trigger
	{
		/// <summary>
		/// The NGUI trigger events; names and order are kept as-is for serialized fields.
		/// </summary>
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
