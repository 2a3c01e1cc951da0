/*
 * Factory helpers for gui objects: CreateObject makes a named GameObject and, when a parent is
 * given, puts it under the parent's transform (with a null parent it stays at the scene root);
 * each Create method then adds one gui component to such an object and returns that component.
 */
using UnityEngine;

/// <summary>
/// Creates gui objects and elements under a parent object.
/// </summary>
public static class MTGui
{
	public static GameObject CreateObject(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent.transform;
		}
		return go;
	}

	public static MTGuiTexture CreateTexture(GameObject parent, string name)
	{
		return CreateObject(parent, name).AddComponent<MTGuiTexture>();
	}

	public static MTGuiLabel CreateLabel(GameObject parent, string name)
	{
		return CreateObject(parent, name).AddComponent<MTGuiLabel>();
	}

	public static MTGuiToggle CreateToggle(GameObject parent, string name)
	{
		return CreateObject(parent, name).AddComponent<MTGuiToggle>();
	}

	public static MTGuiButton CreateButton(GameObject parent, string name)
	{
		return CreateObject(parent, name).AddComponent<MTGuiButton>();
	}
}
