/*
 * Creates one shared draggable icon at wake and, when it is released, decides what the drop means
 * from the window the drag began in and the window under the cursor. Drags from a store window
 * open a quantity slider for buying, selling, equipping into a weapon mod window, or binding into
 * the active compound enhancer window. Drags from a weapon mod window remove mods back to the
 * equip store window, move them to another weapon set's mod window, or open a compound enhancer
 * window for binder items. Each path caps the slider maximum by stock and open slots, and a zero
 * cap shows a stack-limit caption with an error sound instead.
 */
using UnityEngine;

public class ItemCoverOverlay : MonoBehaviour {
	public StoreWindowItemDragable m_DragablePrefab;
	[HideInInspector] public StoreWindowItemDragable m_DragableIcon;
	
	// Use this for initialization
	void Awake () {
		// One icon instance is made per overlay, and its mouse-up event sends every drop through
		// m_DragableIcon_OnMouseUp; parenting it to this transform keeps it in the overlay's
		// hierarchy.
		m_DragableIcon = Instantiate(m_DragablePrefab) as StoreWindowItemDragable;
		m_DragableIcon.OnMouseUp += new StoreWindowItemDragable.OnMouseUp_EventHandler(m_DragableIcon_OnMouseUp);
		m_DragableIcon.transform.parent = transform;
	}
	
	/// <summary>
	/// The sender's source window picks the branch; a source that is neither a StoreWindow nor a
	/// WeaponModWindow does nothing.
	/// </summary>
	void m_DragableIcon_OnMouseUp (StoreWindowItemDragable sender) {
		if(sender.m_SourceWindow is StoreWindow) {
			int moveQuantity = 0;
			StoreWindow source = sender.m_SourceWindow as StoreWindow;
			
			switch(source.m_WindowAction) {
			case StoreWindow.WindowAction.Buy:
				// A Buy drag only counts when it is dropped over the Sell store window;
				// mStoreWindows is indexed by WindowAction value.
				if(StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Sell].IsMouseInBounds()) {
					// Single-use items keep a fixed cap of 25 per purchase; every other type takes its cap
					// from the projectile's own maximum.
					int max = 25;
					if(StoreWindowItem.GetSubCategoryForType(sender.m_WeaponType) != StoreWindow.StoreItemSubCategory.Single_Use) {
						max = UniversalProjectile.GetMaxQuantity(sender.m_WeaponType);
					}
					

					QuantitySlider.Show(max,sender,StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Sell],source.m_WindowAction,"Buy");
				}
					
				break;
			case StoreWindow.WindowAction.Sell:
				if(StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Buy].IsMouseInBounds()) {
					// Selling offers at most the quantity held in the source window's entry for
					// this weapon type.
					QuantitySlider.Show(source.m_Items[(int)sender.m_WeaponType].m_Quantity,sender,StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Buy],source.m_WindowAction,"Sell");	
				}
					
				break;
			case StoreWindow.WindowAction.Equip:
				// While a compound enhancer window is open, equip drags bind into it instead of
				// into mod windows, and binder items are refused outright.
				if(CompoundEnhancerWindow.IsAnyActive) {
					if(WeaponModWindowItem.IsTypeBinder(sender.m_WeaponType)) {
						return;	
					}

					// The cap is the enhancer type's count in the target weapon set minus the
					// dragged type's count there, then limited by the player's stock. For example,
					// 5 minus 2 gives 3, and with only 1 held it becomes 1. Zero or below shows
					// the stack-limit caption.
					int max = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)CompoundEnhancerWindow.ActiveWindow.m_TargetWindow.m_WeaponSet, (int)CompoundEnhancerWindow.ActiveWindow.WeaponType] - LevelManager.mPlayerInfo.m_WeaponModifiers[(int)CompoundEnhancerWindow.ActiveWindow.m_TargetWindow.m_WeaponSet, (int)sender.m_WeaponType];
					if(max > LevelManager.mPlayerInfo.m_WeaponItems[(int)sender.m_WeaponType]) {
						max = LevelManager.mPlayerInfo.m_WeaponItems[(int)sender.m_WeaponType];
					}

					if(max <= 0) {
						EventCaption.mSelf.Show("STACK LIMIT REACHED", Color.red);
						CompoundEnhancerWindow.ActiveWindow.AudioClip_Error();
					} else {
						QuantitySlider.Show(max, sender, CompoundEnhancerWindow.ActiveWindow, StoreWindow.WindowAction.Equip, "Bind");
					}
				} else {
					// Scans every mod window; the break below only leaves the inner loop, so the
					// outer loop goes on with the remaining rows.
					for(int i=0; i < WeaponModWindow.mWeaponModWindows.GetLength(0); i++) {
						for(int j=0; j < WeaponModWindow.mWeaponModWindows.GetLength(1); j++) {
							if(WeaponModWindow.mWeaponModWindows[i,j].IsMouseInBounds()) {
								int index = j;
								WeaponModWindow.ModCategory cat = WeaponModWindowItem.GetCategoryForType(sender.m_WeaponType);
								
								// When dropped on a window of another mod category, the index
								// moves to the item's own category in the same weapon set.
								if(cat != WeaponModWindow.mWeaponModWindows[i,j].m_ModCategory) {
									index = (int)cat;
								}
								
								// The cap is the open slots for this type in the chosen window,
								// limited by the store quantity. For example, 4 open slots with 2
								// held gives 2.
								int max = WeaponModWindow.mWeaponModWindows[i,index].CountOpenSlotsForType(sender.m_WeaponType);
								if(max > source.m_Items[(int)sender.m_WeaponType].m_Quantity) {
									max = source.m_Items[(int)sender.m_WeaponType].m_Quantity;
								}

								if(max == 0) {
									EventCaption.mSelf.Show("STACK LIMIT REACHED", Color.red);
									m_DragableIcon.Audio_PlayError();
								} else {
									QuantitySlider.Show(max, sender, WeaponModWindow.mWeaponModWindows[i,index], StoreWindow.WindowAction.Equip, "Equip");
								}
								
								break;
							}
						}
					}
				}
				
				break;
			}
		} else if(sender.m_SourceWindow is WeaponModWindow) {
			WeaponModWindow source = sender.m_SourceWindow as WeaponModWindow;

			// A drop on the equip store window offers removal of up to the full count equipped in
			// the source weapon set, and an open enhancer window is refreshed right after the
			// slider is shown.
			if(StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip].IsMouseInBounds()) {
				QuantitySlider.Show(LevelManager.mPlayerInfo.m_WeaponModifiers[(int)source.m_WeaponSet,(int)sender.m_WeaponType],sender,StoreWindow.mStoreWindows[(int)StoreWindow.WindowAction.Equip],StoreWindow.WindowAction.Equip,"Remove");
				if(CompoundEnhancerWindow.IsAnyActive) {
					CompoundEnhancerWindow.ActiveWindow.UpdateQuantities();
					CompoundEnhancerWindow.ActiveWindow.UpdateCompoundIcons();
				}
			} else if(!CompoundEnhancerWindow.IsAnyActive) {
				bool equipped = false;
				for(int i=0; i < WeaponModWindow.mWeaponModWindows.GetLength(0); i++) {
					for(int j=0; j < WeaponModWindow.mWeaponModWindows.GetLength(1); j++) {
						if(WeaponModWindow.mWeaponModWindows[i,j].m_WeaponSet != source.m_WeaponSet && WeaponModWindow.mWeaponModWindows[i,j].IsMouseInBounds()) {
							int max = WeaponModWindow.mWeaponModWindows[i,j].CountOpenSlotsForType(sender.m_WeaponType);
							// The move cannot exceed how many of this type the source weapon set
							// has equipped.
							if(max > WeaponModWindowItem.GetEquippedCount(source.m_WeaponSet,sender.m_WeaponType)) {
								max = WeaponModWindowItem.GetEquippedCount(source.m_WeaponSet,sender.m_WeaponType);
							}

							if(max == 0) {
								EventCaption.mSelf.Show("STACK LIMIT REACHED", Color.red);
								m_DragableIcon.Audio_PlayError();
							} else {
								QuantitySlider.Show(max, sender, WeaponModWindow.mWeaponModWindows[i,j], StoreWindow.WindowAction.Equip, "Move");
								equipped = true;
							}
						}
					}
				}
				// If no move slider opened, because the drop missed the other sets' windows or
				// every match hit the limit, a binder item opens the enhancer window for its
				// binder type.
				if(!equipped) {
					if(WeaponModWindowItem.IsTypeBinder(sender.m_WeaponType)) {
						// show compound enhancers
						switch(sender.m_WeaponType) {
						case WeaponButton.WeaponType.Enhancer_Compound_Double:
							CompoundEnhancerWindow.GetWindowForType(CompoundEnhancerWindow.BinderType.Dual).Show(source,sender);
							break;
						case WeaponButton.WeaponType.Enhancer_Compound_Tri:
							CompoundEnhancerWindow.GetWindowForType(CompoundEnhancerWindow.BinderType.Tri).Show(source,sender);
							break;
						case WeaponButton.WeaponType.Enhancer_Compound_Quad:
							CompoundEnhancerWindow.GetWindowForType(CompoundEnhancerWindow.BinderType.Quad).Show(source,sender);
							break;
						case WeaponButton.WeaponType.Enhancer_Compound_Quint:
							CompoundEnhancerWindow.GetWindowForType(CompoundEnhancerWindow.BinderType.Quint).Show(source,sender);
							break;
						}
					}
				}
			}

			// The source window re-lays out its items after every drag from it, whatever the
			// outcome.
			source.UpdateItemPositions();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
