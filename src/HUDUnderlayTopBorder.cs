/*
 * Once the camera's 3D screen bounds are known, moves this object to the top edge and initialises
 * the PauseButton. The static flag limits this to once and is cleared on Awake and OnDestroy, so a
 * reloaded scene does it again.
 */
using UnityEngine;

public class HUDUnderlayTopBorder : MonoBehaviour 
{
    public static bool mPositionSet = false;

	void Awake () 
	{
	    mPositionSet = false;
	}

    void OnDestroy()
    {
        mPositionSet = false;
    }
	
	void Start () 
	{
	
	}

	void Update () 
	{
		if (!mPositionSet && !CameraHelper.mScreenBounds3D.Empty)
		{
			Vector3 temp = transform.position;
			temp.y = CameraHelper.mScreenBounds3D.m_Top;
			transform.position = temp;
			mPositionSet = true;
			PauseButton.mSelf.Initialize();
		}
	}
}
