// Stand-in for the HTSpriteSheet plug-in: a sprite-sheet animation that plays where it is told; nothing is drawn.
using UnityEngine;

public class HTSpriteSheet : MonoBehaviour
{
	public void PlayEffect(Vector3 position)
	{
		transform.position = position;
	}
}
