// A stand-in for UnityScript's parseInt, which the UnityScript runtime holds.
namespace UnityScript.Lang;

public static class UnityBuiltins
{
	public static int parseInt(string value) => int.Parse(value);
}
