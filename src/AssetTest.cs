/*
 * Replaces the renderer's materials with one material loaded from the Resources path "Test".
 */
using UnityEngine;

public class AssetTest : MonoBehaviour 
{
	void Start () 
	{
	    GetComponent<Renderer>().materials  = new Material[]{(Resources.Load("Test") as Material)};
	}
	
	void Update () 
	{
	}
}
