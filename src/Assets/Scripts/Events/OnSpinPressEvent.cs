namespace Assets.Scripts.Events
{
	/// <summary>
	/// Delegate to handle the OnSpinPressEvent
	/// </summary>
	public delegate void OnSpinPressEvent();
}
