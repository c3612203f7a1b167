namespace Assets.Scripts.Events
{
	/// <summary>
	/// Delegate to handle the OnStopPressEvent
	/// </summary>
	public delegate void OnStopPressEvent();
}
