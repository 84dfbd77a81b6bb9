/*
 * Movement state of a ComponentGroup: MOVING while update interpolates toward a move target,
 * otherwise STATIC.
 */
namespace TorroNor
{
public enum ECompState
{
	MOVING,
	STATIC
}
}
