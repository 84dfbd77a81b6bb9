namespace TorroNor
{
/// <summary>
/// Animation phases of an AnimatedComponentGroup. The game's STOP, SHOWING and ANIMATING strips are
/// all played or stepped as the main loop, so they are MAIN_LOOP.
/// </summary>
public enum EAnimationState
{
	NOT_ANIMATING,
	INTRO,
	MAIN_LOOP,
	OUTRO,
	STOP = MAIN_LOOP, SHOWING = MAIN_LOOP, ANIMATING = MAIN_LOOP
}
}
