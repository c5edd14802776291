using UnityEngine;

/// <summary>
/// The news ticker of the menus; a mission scene that holds one hides it (LevelManager.Awake).
/// </summary>
public class TickerTape : MonoBehaviour
{
	public static TickerTape mSelf;

	void Awake()
	{
		mSelf = this;
	}
}
