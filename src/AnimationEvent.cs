using System;
using UnityEngine;

/// <summary>
/// Tells Lua, through action, that an effect's animation has reached its end.
/// </summary>
public class AnimationEvent : MonoBehaviour
{
	public Action<int> action;

	public void EffectPlayEnd(int id)
	{
		action?.Invoke(id);
	}
}
