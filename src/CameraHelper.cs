using UnityEngine;
using static SharedCode;
/// <summary>
/// Screen bounds are kept in statics, so the last camera to initialise defines them for the whole
/// game.
/// </summary>
[RequireComponent(typeof(Camera))]
/// <summary>
/// Camera helper. Mostly keeps track of screen boundaries
/// </summary>
public class CameraHelper : MonoBehaviour {
	
	//---------------------------------------------------------------------------------
	public 	enum	Corner
	{
		TopLeft,
		BottomLeft,
		TopRight,
		BottomRight
	}
	
	public static Rectangle3D		mScreenBounds3D;
	public static Vector3[]			mCorners3D;
	
	public Vector2 					m_Clipping = new Vector2(0,0);
	//---------------------------------------------------------------------------------
	

	public static CameraHelper 		mSelf;
	
	void Awake ()
	{
		mSelf = this;
		Initialize();
	}
	
	// Use this for initialization
	void Start ()
	{
		// Recomputed in Start as well as Awake, after other objects have had their Awake and
		// screen size may have settled.
		Initialize();
	}
	
	public void Initialize()
	{
		mCorners3D = new Vector3[4];
		// Screen point z is 0, so for a perspective camera these corners lie at the camera
		// position; the bounds suit an orthographic camera.
		mCorners3D[0] = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0,Screen.height,0));	// top-left
		mCorners3D[1] = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(0,0,0));				// bottom-left
		mCorners3D[2] = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width,Screen.height,0));	// top-right
		mCorners3D[3] = GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Screen.width,0,0));	// bottom-right

		// Clipping moves every edge inward. The third and fourth arguments are the bottom-right
		// world coordinates less the clipping, not sizes.
		mScreenBounds3D = new Rectangle3D(
			mCorners3D[0].x+m_Clipping.x, 	// left
			mCorners3D[0].y-m_Clipping.y, 	// top
			mCorners3D[3].x-m_Clipping.x, 	// width
			mCorners3D[3].y+m_Clipping.y	// height
			);	
	}
	
	public Bounds ConvertWorldToScreenBounds(Bounds worldBounds)
	{
		Bounds screenBounds = new Bounds();
		// Min and max are projected separately; a rotated or perspective view can leave the box
		// larger than the true screen area.
		Vector3 tempMin = GetComponent<Camera>().WorldToScreenPoint(worldBounds.min);
		Vector3 tempMax = GetComponent<Camera>().WorldToScreenPoint(worldBounds.max);

		screenBounds.SetMinMax(tempMin,tempMax);
		return screenBounds;
	}
	
	/// <summary>
	/// Determines if position is with the game screen
	/// </summary>
	public static bool IsInScreenBounds(Vector3 position3D)
	{
		return mScreenBounds3D.Contains(position3D);
	}
	
	/// <summary>
	/// Determines if position is outside the game screen
	/// </summary>
	public static bool NotInScreenBounds(Vector3 position3D)
	{
		return mScreenBounds3D.NotContains(position3D);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
