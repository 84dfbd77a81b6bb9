/*
 * Carries an IController so that scene searches can reach it.
 */
using UnityEngine;

public class ControllerProvider : MonoBehaviour
{
	private	IController	_controller;
	
	public ControllerProvider ()
	{
	}
		
	public IController Controller
	{
		get { return _controller; }
		set { _controller = value; }
	}
}
