/*
 * At startup, logs every connected joystick name, numbered from one, plus an extra line for each
 * non-empty name.
 */
using UnityEngine;

public class debugcontrollers : MonoBehaviour
{
	public virtual void Start()
	{
		string[] joysticks = Input.GetJoystickNames();
		Debug.Log("Connected Joysticks:");
		for (int i = 0; i < joysticks.Length; i++)
		{
			// Index 0 prints as Joystick1.
			Debug.Log("Joystick" + (i + 1) + " = " + joysticks[i]);
			if (!string.IsNullOrEmpty(joysticks[i]))
			{
				Debug.Log("ciao");
			}
		}
	}

	public virtual void Update()
	{
	}
}
