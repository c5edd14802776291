using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The inventory screen's SHOP, EQUIP and STATS tabs, driven with the pointer through the scene's
/// own windows, drag icon, quantity slider and buttons.
/// </summary>
public class StoreTests : IDisposable
{
	readonly string m_Dir;

	/// <summary>
	/// Each test gets its own scene directory and a freshly built inventory screen; Dispose closes
	/// that directory.
	/// </summary>
	public StoreTests()
	{
		m_Dir = InventoryScene.Open();
	}

	public void Dispose()
	{
		TestScene.Close(m_Dir);
	}

	/// <summary>
	/// Open replaces this with a new PlayerInfo for every test, so gold, items and points start
	/// from its defaults.
	/// </summary>
	static SharedCode.PlayerInfo Player { get { return LevelManager.mPlayerInfo; } }

	/// <summary>
	/// Tests use window 0 for the shop list, 1 for the player's items and 2 for the equip list.
	/// Rows are indexed by the weapon type's value, so each type keeps a fixed row.
	/// </summary>
	static Vector3 Row(int window, WeaponButton.WeaponType type)
	{
		return StoreWindow.mStoreWindows[window].m_Items[(int)type].m_Transform.position;
	}

	/// <summary>
	/// The mod windows form a [set, category] grid, so each set has one window per category.
	/// </summary>
	static Vector3 Slot(WeaponModWindow.WeaponSet set, WeaponModWindow.ModCategory category)
	{
		return WeaponModWindow.mWeaponModWindows[(int)set, (int)category].transform.position;
	}

	/// <summary>
	/// Opens the quantity slider by a drag, moves it from 1 to the count with its arrow, presses OK.
	/// </summary>
	static void DragAndChoose(Vector3 from, Vector3 to, int count)
	{
		// The slider starts at 1, so a count of 3 takes two clicks, and a count of 1 or less
		// presses OK straight away. The down arrow is the bar's right-hand button (see Bar).
		TestScene.Drag(from, to);
		for (int i = 1; i < count; i++)
			TestScene.Click(QuantitySlider.mSelf.m_ScrollBar.m_DownArrow);
		TestScene.Click(QuantitySlider.mSelf.m_Button_Ok);
	}

	[Fact]
	public void Shop_BuysAndSellsWithTheQuantitySlider()
	{
		Player.m_Gold = 10000;
		InventoryScene.Tab("SHOP");

		// The shop list is dragged onto the player's list and three are chosen.
		DragAndChoose(Row(0, WeaponButton.WeaponType.Useable_Nuke), StoreWindow.mStoreWindows[1].transform.position, 3);
		// Three nukes at 500 each: 10000 - 1500 = 8500.
		Assert.Equal(10000 - 3 * 500, Player.m_Gold);
		Assert.Equal(3, Player.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke]);
		Assert.Equal("x 3", StoreWindow.mStoreWindows[1].m_Items[(int)WeaponButton.WeaponType.Useable_Nuke].m_Count.text);

		// The shop pays half the price with no barter points.
		DragAndChoose(Row(1, WeaponButton.WeaponType.Useable_Nuke), StoreWindow.mStoreWindows[0].transform.position, 2);
		// Selling two at half of 500: 8500 + 500 = 9000. Three bought and two sold leaves one.
		Assert.Equal(8500 + 2 * 250, Player.m_Gold);
		Assert.Equal(1, Player.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke]);

		// The shop's list scrolls up as its bar is dragged down.
		Vector3 button = StoreWindow.mStoreWindows[0].m_ScrollBar.GetComponentInChildren<ScrollBarButton>().transform.position;
		float nuke = Row(0, WeaponButton.WeaponType.Useable_Nuke).y;
		TestScene.Drag(button, button + new Vector3(0f, -3f, 0f));
		Assert.True(Row(0, WeaponButton.WeaponType.Useable_Nuke).y > nuke + 1f);
	}

	[Fact]
	public void Equip_EquipsMovesAndRemovesModsAndAppliesThemToTheShip()
	{
		// Two cannon warheads and one damage booster are seeded before the tab opens, so the equip
		// list shows them.
		Player.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_Standard] = 2;
		Player.m_WeaponItems[(int)WeaponButton.WeaponType.Booster_Damage] = 1;
		InventoryScene.Tab("EQUIP");

		// Both cannons leave the inventory and fill Set1's cannon slot, whose count text reads "2
		// / 6".
		DragAndChoose(Row(2, WeaponButton.WeaponType.Warhead_Cannon_Standard), Slot(WeaponModWindow.WeaponSet.Set1, WeaponModWindow.ModCategory.Cannon), 2);
		// m_WeaponModifiers is indexed [set, type]; set 0 is Set1.
		Assert.Equal(2, Player.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);
		Assert.Equal(0, Player.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);
		Assert.Equal("2 / 6", WeaponModWindow.mWeaponModWindows[0, 0].m_Item.m_CountText.text);

		// Moving one of the two cannons between sets leaves one in each.
		DragAndChoose(Slot(WeaponModWindow.WeaponSet.Set1, WeaponModWindow.ModCategory.Cannon), Slot(WeaponModWindow.WeaponSet.Set2, WeaponModWindow.ModCategory.Cannon), 1);
		Assert.Equal(1, Player.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);
		Assert.Equal(1, Player.m_WeaponModifiers[1, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);

		// One equipped: the slider has nothing to choose and completes at once.
		TestScene.Drag(Slot(WeaponModWindow.WeaponSet.Set2, WeaponModWindow.ModCategory.Cannon), StoreWindow.mStoreWindows[2].transform.position);
		Assert.Equal(0, Player.m_WeaponModifiers[1, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);
		Assert.Equal(1, Player.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);

		// Dropped on the set's cannon slot, the booster still goes to the booster slot.
		TestScene.Drag(Row(2, WeaponButton.WeaponType.Booster_Damage), Slot(WeaponModWindow.WeaponSet.Set1, WeaponModWindow.ModCategory.Cannon));
		Assert.Equal(1, Player.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Booster_Damage]);
		Assert.True(WeaponModWindow.mWeaponModWindows[0, (int)WeaponModWindow.ModCategory.Booster].m_Item.m_IconMesh.enabled);

		// Closing the menu before a mission applies the current set to the ship.
		PlayerShip ship = TestScene.Build<PlayerShip>("PlayerShip", null, (s, t) => t.gameObject.AddComponent<SpriteBase>());
		// Pregame marks this close as the one before a mission; the scene opens with MissionMap.
		InventoryHUD_BG.mSelf.m_MenuSource = InventoryHUD_BG.MenuSource.Pregame;
		InventoryHUD_BG.mSelf.Toggle(false);
		// One damage booster equipped gives exactly one item's boost.
		Assert.Equal(WeaponButton.mDamageBoostPerItem, ship.m_DamageBoost);
	}

	[Fact]
	public void Stats_SpendsAttributePointsUntilNoneAreLeft()
	{
		// Two points and three clicks: the third click has no point to spend and must change
		// nothing.
		Player.m_AttributePoints = 2;
		InventoryScene.Tab("STATS");
		AttributeLineBlockRow armor = Array.Find(StatsOverlay.mSelf.GetComponentsInChildren<AttributeLineBlockRow>(), r => r.m_AttributeType == AttributeLine.AttributeType.Armor);

		for (int i = 0; i < 3; i++)
			TestScene.Click(armor.m_AddButton);

		Assert.Equal(0, Player.m_AttributePoints);
		Assert.Equal(2, Player.m_AdditionalArmorBlocks);
		Assert.Equal("0", StatsOverlay.mSelf.m_AttributePoints.text);
		// Keeps only renderers that carry a MeshFilter, as every block made from the block prefab
		// does.
		MeshRenderer[] blocks = Array.FindAll(armor.GetComponentsInChildren<MeshRenderer>(), r => r.GetComponent<MeshFilter>() != null);
		// Two blocks are assigned and the third stays open, which shows the failed third click
		// left no trace.
		Assert.Equal(new[] { armor.m_MaterialAssigned, armor.m_MaterialAssigned, armor.m_MaterialOpen },
			new[] { blocks[0].sharedMaterial, blocks[1].sharedMaterial, blocks[2].sharedMaterial });
	}

	[Fact]
	public void Shop_RefusesABuyThePlayerCannotPayAndRevertsPendingTransactions()
	{
		// 400 gold is less than one nuke at 500.
		Player.m_Gold = 400;
		InventoryScene.Tab("SHOP");
		TestScene.Drag(Row(0, WeaponButton.WeaponType.Useable_Nuke), StoreWindow.mStoreWindows[1].transform.position);
		// A drag with no arrow clicks asks for one; OK is pressed and the buy must be refused.
		TestScene.Click(QuantitySlider.mSelf.m_Button_Ok);
		Assert.Equal(400, Player.m_Gold);
		Assert.Equal(0, Player.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke]);
		Assert.Equal("NOT ENOUGH GOLD", EventCaption.mSelf.GetComponentInChildren<TextMesh>().text);

		// Buys and sales since the shop opened are taken back when the shop's prompt is cancelled.
		Player.m_Gold = 1000;
		Player.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Turret] = 1;
		DragAndChoose(Row(0, WeaponButton.WeaponType.Useable_Nuke), StoreWindow.mStoreWindows[1].transform.position, 2);
		TestScene.Drag(Row(1, WeaponButton.WeaponType.Useable_Turret), StoreWindow.mStoreWindows[0].transform.position);
		Assert.Equal(250, Player.m_Gold);
		// The prompt is shown directly with no callback and the "Shop" tag. Cancelling it must
		// restore gold and both item counts to their values from before these trades.
		ConfirmationPrompt.mSelf.Show("Keep your purchases?", null, "Shop");
		TestScene.Click(ConfirmationPrompt.mSelf.m_ButtonCancel);
		Assert.Equal(1000, Player.m_Gold);
		Assert.Equal(0, Player.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Nuke]);
		Assert.Equal(1, Player.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_Turret]);
	}

	[Fact]
	public void Equip_ReplacingAnotherWarheadAsksFirstAndReturnsTheOldOne()
	{
		Player.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_WaveBlade] = 1;
		Player.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard] = 3;
		InventoryScene.Tab("EQUIP");

		// Set1's cannon slot already holds three standard warheads, so a different warhead asks
		// first and changes nothing until it is answered.
		TestScene.Drag(Row(2, WeaponButton.WeaponType.Warhead_Cannon_WaveBlade), Slot(WeaponModWindow.WeaponSet.Set1, WeaponModWindow.ModCategory.Cannon));
		Assert.True(ConfirmationPrompt.mSelf.gameObject.activeSelf);
		Assert.Equal(3, Player.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);

		// After Yes, all three old warheads go back to the inventory and the single WaveBlade
		// takes the slot.
		TestScene.Click(ConfirmationPrompt.mSelf.m_ButtonYes);
		Assert.Equal(0, Player.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);
		Assert.Equal(3, Player.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_Standard]);
		Assert.Equal(1, Player.m_WeaponModifiers[0, (int)WeaponButton.WeaponType.Warhead_Cannon_WaveBlade]);
		Assert.Equal(0, Player.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_WaveBlade]);
	}
}

/// <summary>
/// The inventory screen as its scene holds it: the HUD with its tab buttons, the SHOP, EQUIP,
/// STATS, MENU and ADD-INS overlays and the dialogs over them, built as Unity loads a scene
/// (fields set before Awake) and opened from the mission map.
/// </summary>
internal static class InventoryScene
{
	/// <summary>
	/// Static, so the one material outlives a test and is shared by every icon built after it.
	/// </summary>
	static Material mTextured;

	/// <summary>
	/// An atlas sprite's material: its texture names the atlas.
	/// </summary>
	static Material Textured
	{
		get
		{
			// Created on first use with no shader and a 1x1 texture.
			if (mTextured == null)
				mTextured = new Material((Shader)null) { mainTexture = new Texture2D(1, 1) };
			return mTextured;
		}
	}

	/// <summary>
	/// The player is replaced before the scene is built, and the first Step runs the built objects.
	/// The last screen is set to SHOP before Show, so the HUD opens on the shop tab.
	/// </summary>
	internal static string Open()
	{
		string dir = TestScene.Open();
		LevelManager.mPlayerInfo = new SharedCode.PlayerInfo();
		BuildScene();
		TestScene.Step();
		InventoryHUD_BG.mLastSelectedScreen = "SHOP";
		InventoryHUD_BG.mSelf.Show(InventoryHUD_BG.MenuSource.MissionMap);
		TestScene.Step();
		return dir;
	}

	/// <summary>
	/// Finds the tab by its caption (see the captions built at the end of BuildScene). An unknown
	/// caption makes Find return null, and the click then throws.
	/// </summary>
	internal static void Tab(string caption)
	{
		TestScene.Click(Array.Find(InventoryHUD_BG.mSelf.m_ScreenButtons, b => b.m_TextMesh.text == caption).m_Clickable3DObject);
	}

	#region Parts

	static MeshRenderer Icon(Transform parent, float x, float y, float size)
	{
		MeshRenderer r = TestScene.Quad(parent, x, y, size, size);
		r.sharedMaterial = Textured;
		r.gameObject.AddComponent<AtlasSprite>();
		return r;
	}

	static TypingText Typing(Transform parent)
	{
		return TestScene.Text(parent).gameObject.AddComponent<TypingText>();
	}

	/// <summary>
	/// A store window's vertical scroll bar, or the slider's horizontal one with arrow buttons.
	/// </summary>
	static ScrollBar Bar(Transform parent, float x, float y, float w, float h, bool arrows)
	{
		GameObject go = TestScene.Child(parent, "ScrollBar", x, y);
		go.SetActive(false);
		TestScene.Quad(go, w, h);
		ScrollBar bar = go.AddComponent<ScrollBar>();
		// The handle is a 0.3 by 0.3 quad at the bar's own position.
		TestScene.Quad(go.transform, x, y, 0.3f, 0.3f).gameObject.AddComponent<ScrollBarButton>();
		if (arrows)
		{
			bar.m_ScrollDirection = ScrollBar.ScrollDirection.Horizontal;
			// The arrows sit 0.5 beyond each end: the up arrow on the left and the down arrow on
			// the right.
			bar.m_UpArrow = TestScene.Button(go.transform, x - w / 2 - 0.5f, y);
			bar.m_DownArrow = TestScene.Button(go.transform, x + w / 2 + 0.5f, y);
		}
		go.SetActive(true);
		return bar;
	}

	#endregion

	/// <summary>
	/// A 3 by 7 window whose scroll bar sits at x + 1.7, just past its right edge. The cover
	/// overlay has the same position and size and carries the drag icon prefab.
	/// </summary>
	static StoreWindow Window(Transform parent, StoreWindow.WindowAction action, float x, StoreWindowItem itemPrefab, StoreWindowItemDragable dragPrefab)
	{
		return TestScene.Build<StoreWindow>(action + "Window", parent, (w, t) =>
		{
			t.position = new Vector3(x, 0f, 0f);
			TestScene.Quad(t.gameObject, 3f, 7f);
			w.m_WindowAction = action;
			w.m_ItemPrefab = itemPrefab;
			Bar(t, x + 1.7f, 0f, 0.3f, 7f, false);
			w.m_ItemCoverOverlay = TestScene.Build<ItemCoverOverlay>("Cover", t, (c, ct) =>
			{
				ct.position = t.position;
				TestScene.Quad(ct.gameObject, 3f, 7f);
				c.m_DragablePrefab = dragPrefab;
			});
		});
	}

	/// <summary>
	/// The screen; a mission scene, which has its own fade and captions, adds it with the menu's
	/// tabs (controls, options, graphics and the mission menu) and the exit prompt.
	/// </summary>
	internal static void BuildScene(bool mission = false)
	{
		// A mission scene supplies its own ScreenFade and ScrollingTextManager, so these are only
		// built outside one.
		if (!mission)
		{
			TestScene.Build<ScreenFade>("ScreenFade", null, (f, t) => t.gameObject.AddComponent<GUITexture>());
			TestScene.Build<ScrollingTextManager>("ScrollingText", null, (m, t) =>
			{
				// No scrolling text is kept; the five colour materials are still supplied.
				m.m_MaxScrollingText = 0;
				m.m_ColorMaterials = new Material[5];
				for (int i = 0; i < 5; i++)
					m.m_ColorMaterials[i] = new Material((Shader)null);
			});
		}
		TestScene.Build<EventCaption>("EventCaption", null, (e, t) => TestScene.Text(t));
		// Kept so the HUD can be given the same prompt.
		ConfirmationPrompt prompt = TestScene.Build<ConfirmationPrompt>("ConfirmationPrompt", null, (p, t) =>
		{
			p.m_ButtonYes = TestScene.Button(t, 4f, 4f, "Yes"); p.m_ButtonCancel = TestScene.Button(t, 6f, 4f, "Cancel"); p.m_Caption = TestScene.Text(t);
		});
		TestScene.Build<HelpDialog>("HelpDialog", null, (h, t) =>
		{
			h.m_Title = TestScene.Text(t); h.m_Caption = Typing(t); h.m_PageText = TestScene.Text(t);
			h.m_OkButton = TestScene.Button(t, 20f, 0f); h.m_PrevButton = TestScene.Button(t, 21f, 0f); h.m_CloseButton = TestScene.Button(t, 22f, 0f);
		});
		TestScene.Build<AddInPurchaseDialog>("AddInPurchaseDialog", null, (d, t) =>
		{
			d.m_Title = TestScene.Text(t); d.m_Caption = Typing(t); d.m_Note = Typing(t);
			d.m_BuyButton = TestScene.Button(t, 4f, -4.5f, "Buy"); d.m_CloseButton = TestScene.Button(t, 6f, -4.5f, "Close");
		});
		TestScene.Build<AddInsSupportDialog>("AddInsSupportDialog", null, (d, t) =>
		{
			d.m_Caption = TestScene.Text(t); d.m_IIDText = TestScene.Text(t);
			d.m_Button_Close = TestScene.Button(t, 20f, 2f); d.m_Button_Restore = TestScene.Button(t, 21f, 2f); d.m_Button_Contact = TestScene.Button(t, 22f, 2f);
		});
		TestScene.Build<StoreKitValidationDialog>("StoreKitValidationDialog", null, (d, t) => d.m_Caption = TestScene.Text(t));
		TestScene.Build<QuantitySlider>("QuantitySlider", null, (q, t) =>
		{
			q.m_ScrollBar = Bar(t, 4f, -2f, 3f, 0.4f, true);
			q.m_ActionText = TestScene.Text(t); q.m_QuantityText = TestScene.Text(t); q.m_CostText = TestScene.Text(t); q.m_TitleText = TestScene.Text(t);
			q.m_Button_Ok = TestScene.Button(t, 3f, -3f, "Ok"); q.m_Button_Cancel = TestScene.Button(t, 5f, -3f, "Cancel");
			q.m_Icon = Icon(t, 4f, -1f, 0.5f);
		});

		// The shop, inventory and equip lists share one row and one drag icon prefab.
		StoreWindowItem itemPrefab = TestScene.Prefab<StoreWindowItem>("StoreWindowItem", (i, t) =>
		{
			i.m_BackgroundMesh = TestScene.Quad(t, 0f, 0f, 2.6f, 0.5f);
			i.m_IconMesh = Icon(t, -1f, 0f, 0.4f);
			i.m_Title = TestScene.Text(t); i.m_Count = TestScene.Text(t); i.m_PriceText = TestScene.Text(t);
		});
		StoreWindowItemDragable dragPrefab = TestScene.Prefab<StoreWindowItemDragable>("Dragable", (d, t) =>
		{
			d.m_Icon = TestScene.Quad(t.gameObject, 0.4f, 0.4f);
			d.m_Icon.sharedMaterial = Textured;
			t.gameObject.AddComponent<AtlasSprite>();
		});

		InventoryOverlay shop = TestScene.Build<InventoryOverlay>("InventoryOverlay", null, (o, t) =>
		{
			o.m_Buy = Window(t, StoreWindow.WindowAction.Buy, -5f, itemPrefab, dragPrefab);
			o.m_Sell = Window(t, StoreWindow.WindowAction.Sell, -1f, itemPrefab, dragPrefab);
			o.m_BuyGold = TestScene.Button(t, 20f, -4f);
			o.m_FilterCheckboxes = new Clickable3DCheckbox[5];
			for (int i = 0; i < 5; i++)
				o.m_FilterCheckboxes[i] = TestScene.Button(t, -7f + i, -4.2f).gameObject.AddComponent<Clickable3DCheckbox>();
		});

		TestScene.Build<EquipOverlay>("EquipOverlay", null, (o, t) =>
		{
			o.m_Equip = Window(t, StoreWindow.WindowAction.Equip, -5f, itemPrefab, dragPrefab);
			ItemCoverOverlay cover = o.m_Equip.m_ItemCoverOverlay;
			GameObject sets = TestScene.Child(t, "WeaponSets", 0f, 0f);
			// Each set gets a checkbox and a row of mod windows 2 units below the previous set,
			// with the categories 1.3 units apart.
			for (int s = 0; s < (int)WeaponModWindow.WeaponSet.Length; s++)
			{
				TestScene.Build<CheckBox>("CheckBox", t, (c, ct) =>
				{
					ct.position = new Vector3(-2.5f, 3f - 2f * s, 0f);
					ct.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 1f);
					ct.gameObject.AddComponent<MeshRenderer>();
					ct.gameObject.AddComponent<Clickable3DObject>();
					c.m_WeaponSet = (WeaponModWindow.WeaponSet)s;
				});
				for (int c = 0; c < (int)WeaponModWindow.ModCategory.Length; c++)
				{
					float x = -1.3f + 1.3f * c, y = 3f - 2f * s;
					TestScene.Build<WeaponModWindow>("ModWindow", sets.transform, (w, wt) =>
					{
						wt.position = new Vector3(x, y, 0f);
						TestScene.Quad(wt.gameObject, 1.2f, 1.6f);
						w.m_WeaponSet = (WeaponModWindow.WeaponSet)s;
						w.m_ModCategory = (WeaponModWindow.ModCategory)c;
						w.m_ItemCoverOverlay = cover;
						w.m_Item = TestScene.Build<WeaponModWindowItem>("ModItem", wt, (m, mt) =>
						{
							mt.position = wt.position;
							m.m_IconMesh = Icon(mt, x, y, 0.8f);
							m.m_CountText = TestScene.Text(mt);
							// Only Enhancer slots get the two small compound icons; every other
							// category has none.
							int compound = w.m_ModCategory == WeaponModWindow.ModCategory.Enhancer ? 2 : 0;
							m.m_CompoundIconMeshes = new MeshRenderer[compound];
							for (int i = 0; i < compound; i++)
								m.m_CompoundIconMeshes[i] = Icon(mt, x - 0.3f + 0.6f * i, y - 0.6f, 0.2f);
						});
					});
				}
			}

			// One binder window per BinderType. Each shares the set windows' parent and the equip
			// list's cover.
			for (int b = 0; b < (int)CompoundEnhancerWindow.BinderType.Length; b++)
			{
				TestScene.Build<CompoundEnhancerWindow>("Binder", null, (w, wt) =>
				{
					w.m_BinderType = (CompoundEnhancerWindow.BinderType)b;
					w.m_CloseButton = TestScene.Button(wt, 20f, 4f);
					w.m_CompoundIconMeshes = new MeshRenderer[2];
					for (int i = 0; i < 2; i++)
					{
						w.m_CompoundIconMeshes[i] = Icon(wt, 1f + i, 0f, 0.8f);
						TestScene.Text(w.m_CompoundIconMeshes[i].transform);
					}
					w.m_ModifierSetParent = sets;
					w.m_ItemCoverOverlay = cover;
				});
			}
		});

		// The explicit bounds give each block a 0.3 by 0.3 size.
		MeshRenderer blockPrefab = TestScene.Prefab<MeshRenderer>("AttributeBlock", (r, t) =>
			t.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(0.3f, 0.3f, 0.01f)) });
		TestScene.Build<StatsOverlay>("StatsOverlay", null, (o, t) =>
		{
			o.m_Level = TestScene.Text(t); o.m_ExperienceCurrent = TestScene.Text(t); o.m_AttributePoints = TestScene.Text(t);
			o.m_ResetPoints = TestScene.Button(t, 20f, -3f);
			// Six rows 0.8 apart, with the attribute type taken from the row index. The STATS test
			// finds Armor by type, not by position.
			for (int i = 0; i < 6; i++)
			{
				float y = 3f - 0.8f * i;
				TestScene.Build<AttributeLineBlockRow>("AttributeRow", t, (r, rt) =>
				{
					rt.position = new Vector3(-4f, y, 0f);
					r.m_AttributeType = (AttributeLine.AttributeType)i;
					r.m_BlockPrefab = blockPrefab;
					r.m_MaterialDefault = new Material((Shader)null);
					r.m_MaterialAssigned = new Material((Shader)null);
					r.m_MaterialOpen = new Material((Shader)null);
					r.m_AddButton = TestScene.Button(rt, 2f, y, "+");
				});
			}
		});

		AddInsTile tilePrefab = TestScene.Prefab<AddInsTile>("AddInsTile", (a, t) =>
		{
			a.m_BackgroundMesh = TestScene.Quad(t, 0f, 0f, 1.4f, 1.4f);
			a.m_AtlasSprite = Icon(t, 0f, 0.2f, 0.5f).GetComponent<AtlasSprite>();
			a.m_Title = TestScene.Text(t); a.m_PriceText = TestScene.Text(t); a.m_ButtonBuyText = TestScene.Text(t); a.m_StatusText = TestScene.Text(t); a.m_CountText = TestScene.Text(t);
			a.m_Button_Buy = TestScene.Button(t, -0.3f, -0.45f, "Buy"); a.m_Button_Use = TestScene.Button(t, 0.3f, 0.45f, "Use");
			a.m_Button_Buy.GetComponent<BoxCollider>().size = a.m_Button_Use.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.3f, 1f);
			a.m_Button_BuyBG = a.m_Button_Buy.gameObject; a.m_Button_UseBG = a.m_Button_Use.gameObject;
		});
		TestScene.Build<AddInsOverlay>("AddInsOverlay", null, (o, t) =>
		{
			TestScene.Build<AddInsTileWindow>("AddInsTileWindow", t, (w, wt) =>
			{
				TestScene.Quad(wt.gameObject, 8f, 3.2f);
				w.m_AddInsTile_Prefab = tilePrefab;
			});
		});
		TestScene.Build<MenuOverlay>("MenuOverlay", null, (m, t) =>
		{
			// Outside a mission the menu has no main buttons and nothing else is built.
			m.m_MainButtons = mission ? TestScene.Holdables(t, -4f, "Controls", "Options", "Graphics", "Mission") : new HoldableButton[0];
			if (!mission)
				return;
			TestScene.MenuPanels(t);
			TestScene.Build<ExitPrompt>("ExitPrompt", t, (p, pt) => { p.m_Confirm = TestScene.Button(pt, -1f, -2f, "Confirm"); p.m_Abort = TestScene.Button(pt, 1f, -2f, "Abort"); });
			TestScene.Build<MissionMenu>("MissionMenu", t, (p, pt) =>
			{
				p.m_Restart = TestScene.Button(pt, -3f, -3f, "Restart"); p.m_Checkpoint = TestScene.Button(pt, 0f, -3f, "Checkpoint"); p.m_Exit = TestScene.Button(pt, 3f, -3f, "Exit");
				p.m_CenterBox = TestScene.Child(pt, "CenterBox", 0f, 0f); p.m_CenterBoxHeading = TestScene.Text(pt);
			});
		});

		TestScene.Build<InventoryHUD_BG>("InventoryHUD", null, (h, t) =>
		{
			// Tab looks buttons up by these captions, so they must match the strings the tests
			// pass.
			string[] captions = { "MENU", "EQUIP", "SHOP", "STATS", "ADD-INS" };
			h.m_ScreenButtons = new HoldableButton[captions.Length];
			for (int i = 0; i < captions.Length; i++)
				h.m_ScreenButtons[i] = TestScene.Button(t, i == 0 ? 6f : -6f, 4.7f, captions[i]).gameObject.AddComponent<HoldableButton>();
			h.m_Done = TestScene.Button(t, 20f, -4.7f); h.m_Help = TestScene.Button(t, 21f, -4.7f);
			h.m_Gold = TestScene.Text(t); h.m_AttributePoints = TestScene.Text(t);
			h.m_ConfirmationPrompt = prompt;
			// The scene starts as opened from the mission map; Open shows it from there too.
			h.m_MenuSource = InventoryHUD_BG.MenuSource.MissionMap;
		});
	}
}
