/*
 * Lets a component destroy a component of type T found by GetComponent on its GameObject.
 */
using UnityEngine;

public static class ComponentExtensions {
	public static void RemoveComponent<T>(this Component self) where T : Component {
		Object.Destroy(self.GetComponent<T>());
	}
}
