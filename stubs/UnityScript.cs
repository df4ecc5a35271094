// Stand-in for UnityScript's runtime library (UnityScript.Lang): only what debugcontrollers.cs calls.
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(System.Array array) { return array.Length; }
	}
}
