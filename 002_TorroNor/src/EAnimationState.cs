namespace TorroNor
{
/// <summary>
/// Animation phases; nothing in these files reads or sets them.
/// </summary>
public enum EAnimationState
{
	NOT_ANIMATING,
	INTRO,
	MAIN_LOOP,
	OUTRO
}
}
