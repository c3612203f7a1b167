using UnityEngine;

namespace Assets.Scripts.Events
{
	/// <summary>
	/// Delegate to handle the OnChangeSlotPressEvent
	/// </summary>
	public delegate void OnChangeSlotPressEvent();
}
