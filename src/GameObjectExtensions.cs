/*
 * Destroys the component of type T that GetComponent returns from this GameObject.
 */
using UnityEngine;

public static class GameObjectExtensions {
	public static void RemoveComponent<T>(this GameObject self) where T : Component
	{
		Object.Destroy(self.GetComponent<T>());
	}
}
