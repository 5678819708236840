// Stand-in for UnityScript's builtins (not the engine): the conversion the scripts call.
using System.Globalization;

namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
	}
}
