using UnityEngine;

/// <summary>
/// A line of the STATS tab for one ship attribute. The attribute types and the blocks every ship
/// has before any attribute point is spent are shared with the HUD meters.
/// </summary>
public class AttributeLine : MonoBehaviour
{
	public enum AttributeType
	{
		Armor,
		Health,
		Barter,
		Fortune,
		Gunners,
		Shields
	}

	public AttributeType m_AttributeType;

	/// <summary>
	/// Blocks owned with no points spent: health, turret and shield time to start with; armor,
	/// barter and fortune come from attribute points only.
	/// </summary>
	public static int DefaultItems(AttributeType type)
	{
		switch (type)
		{
			case AttributeType.Health:
				return 5;
			case AttributeType.Gunners:
			case AttributeType.Shields:
				return 3;
			default:
				return 0;
		}
	}
}
