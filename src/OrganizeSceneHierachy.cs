using UnityEngine;

/// <summary>
/// Keeps the framework's objects under one root that survives level loads.
/// </summary>
public static class OrganizeSceneHierachy
{
	private static GameObject permanentFolder;

	public static void MoveToPermanentFrameworkFolder(GameObject go)
	{
		if (permanentFolder == null)
		{
			permanentFolder = new GameObject("PermanentFramework");
			Object.DontDestroyOnLoad(permanentFolder);
		}
		go.transform.parent = permanentFolder.transform;
	}
}
