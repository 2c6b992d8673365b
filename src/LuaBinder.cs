using LuaInterface;

/// <summary>
/// Registers the wrapped classes with a LuaState, as tolua's generated binder does.
/// </summary>
public static class LuaBinder
{
	public static void Bind(LuaState L)
	{
		AndroidToolWrap.Register(L);
		AnimationEventWrap.Register(L);
	}
}
