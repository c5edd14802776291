/*
 * Exposes the scene's ContentMenu through the static mSelf once Start runs.
 */
using UnityEngine;

public class ContentMenu : MonoBehaviour
{
    public static ContentMenu mSelf;

	void Start()
	{ 
        mSelf = this;
	}

	void Update()
	{

	}
}
