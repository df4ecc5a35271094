using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class debugcontrollers : MonoBehaviour
{
	public virtual void Start()
	{
		string[] joysticks = Input.GetJoystickNames();
		Debug.Log("Connected Joysticks:");
		for (int i = 0; i < Extensions.get_length(joysticks); i++)
		{
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Joystick", (object)(i + 1)), " = "), joysticks[i]));
			if (!string.IsNullOrEmpty(joysticks[i]))
			{
				Debug.Log("ciao");
			}
		}
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}

	public debugcontrollers()
	{
	}
}
