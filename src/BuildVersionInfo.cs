/*
 * Makes the build's name from the application version, prefixed with v.
 */
using UnityEngine;

public static class BuildVersionInfo
{
	public static string GetName()
	{
		return "v" + Application.version;
	}
}
