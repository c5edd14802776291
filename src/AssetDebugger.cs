/*
 * A debug overlay that unloads unused assets when it wakes. On every GUI pass it then lists how
 * many objects are loaded in total and how many are textures, audio clips, meshes, materials, game
 * objects and components.
 */
using UnityEngine;
using System;

public class AssetDebugger : MonoBehaviour 
{
    void Awake()
    {
        Resources.UnloadUnusedAssets();
    }

	void Start () 
	{
	}
	
	void Update () 
	{
	}


    void OnGUI()
    {
        // FindObjectsOfTypeAll also returns loaded objects that are not in the scene, so these
        // counts include assets held only in memory.
        GUILayout.Label("All " + Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)).Length);
        GUILayout.Label("Textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
        GUILayout.Label("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
        GUILayout.Label("Meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
        GUILayout.Label("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
        GUILayout.Label("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
        GUILayout.Label("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
    }
}
