/// <summary>
/// Sprite names of the add-in icons atlas; each name is the Name of a Sprite entry in the atlas
/// data file that AtlasSprite.ApplyMesh looks up.
/// </summary>
public static class Atlas_InAppItems
{
	public enum SpriteNames
	{
		InAppIcon_AdvancedRanks,
		InAppIcon_AttributeBlock,
		InAppIcon_AttributeBlock_5,
		InAppIcon_AttributeReset,
		InAppIcon_Gold,
		InAppIcon_Gold_5,
		InAppIcon_MissionPack1,
		InAppIcon_StackLimit
	}

	public static string GetSpriteNameString(SpriteNames spriteName)
	{
		return spriteName.ToString();
	}
}
