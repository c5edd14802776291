using UnityEngine;

/// <summary>
/// One row of a store window: the icon, title, count and price of one weapon item type.
/// </summary>
public class StoreWindowItem : MonoBehaviour
{
	[HideInInspector]
	public WeaponButton.WeaponType m_Type;

	/// <summary>
	/// Items the row offers; -1 is the shop's unlimited stock, 0 hides the row.
	/// </summary>
	[HideInInspector]
	public int m_Quantity;

	[HideInInspector]
	public Transform m_Transform;

	public MeshRenderer m_BackgroundMesh;
	public MeshRenderer m_IconMesh;
	AtlasSprite m_IconAtlasSprite;
	public TextMesh m_Title;
	public TextMesh m_Count;
	public TextMesh m_PriceText;

	[HideInInspector]
	public int m_Price;

	void Awake()
	{
		m_Transform = transform;
		m_IconAtlasSprite = m_IconMesh.GetComponent<AtlasSprite>();
	}

	/// <summary>
	/// The shop filter an item type falls under; single-use items are those no loadout slot takes.
	/// </summary>
	public static StoreWindow.StoreItemSubCategory GetSubCategoryForType(WeaponButton.WeaponType type)
	{
		switch (WeaponModWindowItem.GetCategoryForType(type))
		{
			case WeaponModWindow.ModCategory.Cannon:
			case WeaponModWindow.ModCategory.Missile:
				return StoreWindow.StoreItemSubCategory.Weapon_Upgrade;
			case WeaponModWindow.ModCategory.Enhancer:
				return StoreWindow.StoreItemSubCategory.Enhancer;
			case WeaponModWindow.ModCategory.Booster:
				return StoreWindow.StoreItemSubCategory.Booster;
			case WeaponModWindow.ModCategory.Special:
				return StoreWindow.StoreItemSubCategory.Special;
			default:
				return StoreWindow.StoreItemSubCategory.Single_Use;
		}
	}

	/// <summary>
	/// The shop's price for one item. Binders double in price with each extra enhancer they hold.
	/// </summary>
	static int GetPriceForType(WeaponButton.WeaponType type)
	{
		switch (type)
		{
			case WeaponButton.WeaponType.Enhancer_Compound_Double:
				return 10000;
			case WeaponButton.WeaponType.Enhancer_Compound_Tri:
				return 20000;
			case WeaponButton.WeaponType.Enhancer_Compound_Quad:
				return 40000;
			case WeaponButton.WeaponType.Enhancer_Compound_Quint:
				return 80000;
		}

		switch (GetSubCategoryForType(type))
		{
			case StoreWindow.StoreItemSubCategory.Weapon_Upgrade:
				return 5000;
			case StoreWindow.StoreItemSubCategory.Enhancer:
				return 2000;
			case StoreWindow.StoreItemSubCategory.Booster:
				return 1000;
			case StoreWindow.StoreItemSubCategory.Special:
				return 25000;
			default:
				return 500;
		}
	}

	/// <summary>
	/// What the shop pays for one item: half the price, plus 5% of it for each barter point.
	/// </summary>
	static int GetSellPriceForType(WeaponButton.WeaponType type)
	{
		return GetPriceForType(type) * (50 + 5 * LevelManager.mPlayerInfo.m_AdditionalBarter) / 100;
	}

	public void SetType(WeaponButton.WeaponType type, StoreWindow.WindowAction action)
	{
		m_Type = type;
		m_Title.text = StoreWindow.GetItemTitle(type);
		m_IconAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(WeaponButton.GetSpriteNameEnumForType(type)));

		switch (action)
		{
			case StoreWindow.WindowAction.Buy:
				m_Price = GetPriceForType(type);
				break;
			case StoreWindow.WindowAction.Sell:
				m_Price = GetSellPriceForType(type);
				break;
			default:
				m_Price = 0;
				break;
		}

		m_PriceText.text = action == StoreWindow.WindowAction.Equip ? string.Empty : m_Price.ToString("C0");
	}

	public void SetCount(int quantity)
	{
		m_Quantity = quantity;
		m_Count.text = quantity < 0 ? string.Empty : "x " + quantity.ToString("N0");
	}

	public void ToggleRenderers(bool show)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
			renderers[i].enabled = show;
	}

	public bool IsMouseInBounds(Camera camera)
	{
		return m_BackgroundMesh.enabled && m_BackgroundMesh.bounds.IntersectRay(camera.ScreenPointToRay(Input.mousePosition));
	}
}
