using UnityEngine;

/// <summary>
/// Movement and state queries a character controller exposes to other scripts.
/// </summary>
public interface ICharacterMetrics
{
	/// <summary>
	/// Returns the current walk speed.
	/// </summary>
	float GetWalkSpeed();
	/// <summary>
	/// Returns the current speed.
	/// </summary>
	float GetSpeed();
	/// <summary>
	/// Returns the current forward direction.
	/// </summary>
	Vector3 GetDirection();
	int GetStrafeDirection();
	bool IsMovingBackwards();
	/// <summary>
	/// Returns true if character is jumping
	/// </summary>
	bool IsJumping();
	/// <summary>
	/// Returns true if character is grounded.  Use time out version if using mecanim grounder mechanism.
	/// </summary>
	bool IsGrounded();
	/// <summary>
	/// Returns true if the controller has jumped and reached the peak of its jump curve.
	/// </summary>
	bool HasJumpReachedApex();
	/// <summary>
	/// Returns true if grounded including a timeout to allow leaving the ground.
	/// </summary>
	bool IsGroundedWithTimeout();
	/// <summary>
	/// Returns true if controlling its own descent
	/// </summary>
	bool IsControlledDescent();
	/// <summary>
	/// Returns true if updating its own animation
	/// </summary>
	bool IsSelfAnimating();
	/// <summary>
	/// Returns true if the character is targeting something.
	/// </summary>
	bool IsTargeting();
	/// <summary>
	/// Returns true if the controller is moving in the opposite direction that is is facing.
	/// </summary>
	bool IsFacingOpposite();
	/// <summary>
	/// Returns true if the character is signaled to be dead.
	/// </summary>
	bool IsDead();
}

/// <summary>
/// Lets callers switch a controller on or off; the string overload passes an extra parameter.
/// </summary>
public interface IController
{
	void EnableController();
	void DisableController();
	void DisableController(string param);
}

public enum ESignedIn {SIGNED_IN, NOT_SIGNED_IN, PENDING }

public enum ELastRequest { CHECK_SIGN_IN, SAVE_GAME, SAVE_COMMON_GAME, SAVE_DRESSUP_GAME, SAVE_AVATAR_IMAGE, LOAD_GAME, LOAD_COMMON_GAME, LOAD_DRESSUP_GAME, GET_LOG_IN_URL, BALANCE, WITHDRAW, DEPOSIT, NOTHING }

/// <summary>
/// Camera transitions take a duration in time; TransitionBack returns to the camera that was active
/// before.
/// </summary>
public interface ICameraScript
{
	void SetEnableControl(bool enable);
	void TransitionToMovingCamera(Camera toCamera, bool positionOnly, float time);
	void TransitionTo(Camera toCamera, bool positionOnly, float time);
	void TransitionTo(Vector3 position, Vector3 target, float time);
	void TransitionTo(Vector3 position, float time);
	void TransitionBack(float time);
	bool IsTransitioning();
	void SetPostTransitionCamera(string name);
}
	
/// <summary>
/// How a path is followed at its end: stop, reverse, or go back to the start.
/// </summary>
public enum AIWrapMode {None, PingPong, Loop}

/// <summary>
/// Doubly linked path node; Next and Prev can be set so paths can be rebuilt.
/// </summary>
public interface IPathNode {
	string Name {get;}
	IPathNode Next {get;set;}
	IPathNode Prev {get;set;}
	Transform getTransform();
	float getAIWaitTime();
}
