using UnityEngine;

namespace Assets.Scripts.Events
{
	/// <summary>
	/// Delegate to handle the OnSpinEndEvent
	/// </summary>
	public delegate void OnSpinEndEvent();
}
