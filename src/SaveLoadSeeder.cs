/*
 * Adds a SaveLoad to this GameObject and removes itself, but only when no SaveLoad instance exists
 * yet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveLoadSeeder : MonoBehaviour
{
	private void Awake()
	{
		if (SaveLoad.instance == null)
		{
			gameObject.AddComponent<SaveLoad>();
			Destroy(this);
		}
	}
}
