/*
 * Keeps the screen on the landscape side the device is held in, rechecking each physics step and
 * acting only when the device orientation reading changes.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
	private DeviceOrientation orientation;
	public bool m_DoNotDestroy = true;	
	
	void Start()
	{
		if(m_DoNotDestroy)
		{
			DontDestroyOnLoad(gameObject);
		}
		AdjustOrientation();
	}

	void FixedUpdate()
	{
		if(orientation != Input.deviceOrientation)
		{
			AdjustOrientation();
		}
	}
	
	void AdjustOrientation()
	{
		orientation = Input.deviceOrientation;
		
		// Any non-landscape reading is ignored, leaving the screen orientation as it was.
		switch(orientation)
		{
			case DeviceOrientation.LandscapeLeft:
				if(Screen.orientation != ScreenOrientation.LandscapeLeft)
				{
					Screen.orientation = ScreenOrientation.LandscapeLeft;
				}
				break;
			case DeviceOrientation.LandscapeRight:
				if(Screen.orientation != ScreenOrientation.LandscapeRight)
				{
					Screen.orientation = ScreenOrientation.LandscapeRight;
				}
				break;		
		}
	}
	

}
