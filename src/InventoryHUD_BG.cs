/*
 * Runs the pause/inventory menu. Its header buttons switch between the shop, equip, stats, menu
 * and add-ins overlays. Done returns to whichever context opened the menu, and Help shows text for
 * the current screen. Toggle(true) pauses the game, hides the auto-rotate object and limits the
 * main camera to this menu's layer and the fade layer; Toggle(false) undoes this and runs
 * OnUnpause. The static mLastSelectedScreen makes the menu reopen on the last screen chosen.
 * Update closes the menu once, after the buttons are ready, then counts m_UnappliedGold down to
 * zero in steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryHUD_BG : MonoBehaviour
{
    /// <summary>
    /// Seconds between steps of the unapplied-gold countdown in Update.
    /// </summary>
    private const float m_UpdateSpeed = 0.02f;
    /// <summary>
    /// Gold removed per step. With 10000 gold and 2500 unapplied, the caption reads 7500, then
    /// 8500, 9500 and 10000.
    /// </summary>
    private const int goldPerUpdate = 1000;
    public enum ButtonElements
    {
        Menu,
        Equip,
        Shop,
        Stats,
        AddIns
    }

    /// <summary>
    /// Decides what Done and OnUnpause do; Show records it.
    /// </summary>
    public enum MenuSource
    {
        MissionMap,
        Pregame,
        Gameplay
    }

    public HoldableButton[] m_ScreenButtons;
    public Clickable3DObject m_Done;
    public Clickable3DObject m_Help;

    [HideInInspector]
    public MenuSource m_MenuSource = MenuSource.Gameplay;

    /// <summary>
    /// Filled in Awake with every Clickable3DObject under this object, for ToggleClickableButtons.
    /// </summary>
    [HideInInspector]
    public Clickable3DObject[] m_Clickable3DObjects;

    public static InventoryHUD_BG mSelf;

    /// <summary>
    /// Must match a header button's caption exactly, since selection and help both compare it to
    /// button text; static, so it persists between openings.
    /// </summary>
    static public string mLastSelectedScreen = "MENU";

    private bool m_Initialized;
    /// <summary>
    /// Signed x offset from button 2 to button 0, measured in Awake before ToggleHeaderButtons
    /// moves anything.
    /// </summary>
    float xDistance;

    public TextMesh m_Gold;
    public TextMesh m_AttributePoints;

    public AudioClip m_PageSwitchSound;
    public AudioClip m_OpenMenuSound;
    public AudioClip m_CloseMenuSound;

    public AutoRotate m_AutoRotate;
    /// <summary>
    /// Saved in Awake, before Toggle(true) narrows the mask, and restored by Toggle(false).
    /// </summary>
    private int m_DefaultCullingMask;

    public ConfirmationPrompt m_ConfirmationPrompt;
    public MusicController m_MusicControllerPrefab;

    /// <summary>
    /// Time of the last countdown step, compared with m_UpdateSpeed in Update.
    /// </summary>
    private float m_LastUnappliedGoldUpdate;

    void Awake()
    {
        mSelf = this;
        m_Clickable3DObjects = gameObject.GetComponentsInChildren<Clickable3DObject>();

        for (int i = 0; i < m_ScreenButtons.Length; i++)
            m_ScreenButtons[i].OnMousePressed += new HoldableButton.OnMousePressed_EventHandler(HoldableButtons_OnMousePressed);

        m_DefaultCullingMask = Camera.main.cullingMask;
        m_Done.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Done_OnMouseUp);
        m_Help.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Help_OnMouseUp);

        // Needs at least three header buttons here; ToggleHeaderButtons needs five.
        xDistance = m_ScreenButtons[0].transform.position.x - m_ScreenButtons[2].transform.position.x;

        m_ConfirmationPrompt.OnResponse += new ConfirmationPrompt.OnResponse_EventHandler(m_ConfirmationPrompt_OnResponse);
        
        // A music controller is created only when none exists yet.
        if (m_MusicControllerPrefab != null && MusicController.mSelf == null)
        {
            Instantiate(m_MusicControllerPrefab);
        }
    }

    void m_ConfirmationPrompt_OnResponse(ConfirmationPrompt sender, bool cancelled)
    {
        // Shop confirmation clears pending store transactions, and cancelling reverts them.
        // WeaponModWindow acts only when confirmed and expects Args as object[] { window, dragged
        // item, drop index }.
        switch (sender.Source.ToString())
        {
            case "Shop":
                if (cancelled == false)
                {
                    foreach (StoreWindow storeWindow in StoreWindow.mStoreWindows)
                        storeWindow.ClearPendingTransactions();
                }
                else
                {
                    foreach (StoreWindow storeWindow in StoreWindow.mStoreWindows)
                        storeWindow.RevertPendingTransactions();
                }
                break;
            case "WeaponModWindow":
                if (cancelled == false)
                {
                    object[] col = (object[])sender.Args;

                    WeaponModWindow weaponModWindow = col[0] as WeaponModWindow;
                    StoreWindowItemDragable source = col[1] as StoreWindowItemDragable;
                    // The unboxing cast throws if the third element is not an int.
                    int dropIndex = (int)col[2];

                    weaponModWindow.SwapModWindowItems(source, dropIndex);

                    // The follow-up call depends on whether the dragged item came from a store
                    // window or another mod window.
                    if (source.m_SourceWindow is StoreWindow)
                        source.DropComplete_DropFromEquipWindow(dropIndex);
                    else if (source.m_SourceWindow is WeaponModWindow)
                        source.DropComplete_DropBetweenModWindows(dropIndex, weaponModWindow);
                }
                break;
        }
    }

    void m_Help_OnMouseUp(object sender, int fingerID)
    {
        if (IsDialogShowing == true)
            return;

        // The title is the caption plus " HELP", for example "SHOP HELP".
        HelpDialog.mSelf.Show(mLastSelectedScreen + " HELP", "InventoryCamera", GetHelpForScreen(mLastSelectedScreen));
    }

    void m_Done_OnMouseUp(object sender, int fingerID)
    {
        // A tutorial can lock the Done button.
        if (TutorialMessage.mSelf != null && TutorialMessage.mSelf.m_DisableDone == true)
            return;

        if (IsDialogShowing == true)
            return;

        // CheckPendingTransactions returns false, so Done does not stop here.
        if (CheckPendingTransactions() == true)
            return;

        switch (m_MenuSource)
        {
            case MenuSource.MissionMap:
                MissionMap.mSelf.gameObject.SetActive(true);
                mSelf.AudioClip_CloseMenu();
                mSelf.Toggle(false);
                SavingMessage.mSelf.Show(false);
                MissionMap.UpdateAttributePointsCaption();
                MissionMap.UpdateGoldCaption();
                // Map input is blocked for one second so the closing tap does not reach the map.
                MissionMap.mSelf.m_IgnoreInputUntil = Time.time + 1;
                break;
            case MenuSource.Pregame:
                mSelf.AudioClip_CloseMenu();
                PauseButton.mSelf.Toggle(false);
                SavingMessage.mSelf.Show(false);
                MissionControlBG.mSelf.gameObject.SetActive(true);
                break;
            case MenuSource.Gameplay:
                if (PlayerShip.mSelf != null && LevelManager.mSceneInfo != null)
                    PlayerShip.mSelf.m_IgnoreInputUntil = LevelManager.mSceneInfo.m_Time + 0.25f;

                PauseButton.mSelf.Toggle(false);
                WeaponButton.mIgnoreInputStarted = Time.time;
                break;
        }
    }

    /// <summary>
    /// Places buttons 1, 3, 4 and 0 at equal steps of xDistance/4 from button 2. With button 2 at
    /// x=0 and button 0 at x=8, the step is 2 and they land at 2, 4, 6 and 8. Every moved button
    /// takes button 2's y and z. Because xDistance is fixed in Awake, repeat calls give the same
    /// layout.
    /// </summary>
    void ToggleHeaderButtons()
    {
        float increment = 0;
        Vector3 newPos = m_ScreenButtons[2].transform.position;

        increment = xDistance / 4;

        newPos.x += increment;
        m_ScreenButtons[1].transform.position = newPos;

        newPos.x += increment;
        m_ScreenButtons[3].transform.position = newPos;

        newPos.x += increment;
        m_ScreenButtons[4].transform.position = newPos;

        newPos.x += increment;
        m_ScreenButtons[0].transform.position = newPos;
    }

    public static bool IsDialogShowing
    {
        get
        {
            // True when any of the six dialogs is active; the non-short-circuit | reads every
            // mSelf, so all six must exist.
            return (AddInPurchaseDialog.mSelf.gameObject.active | 
                    HelpDialog.mSelf.gameObject.active | 
                    AddInsSupportDialog.mSelf.gameObject.active | 
                    StoreKitValidationDialog.mSelf.gameObject.active | 
                    QuantitySlider.mSelf.gameObject.active |
                    ConfirmationPrompt.mSelf.gameObject.active);
        }
    }

    /// <summary>
    /// Returns the help text blocks for a caption; an unknown caption returns an empty array.
    /// </summary>
    string[] GetHelpForScreen(string caption)
    {
        List<string> helpInfo = new List<string>();
        
        switch (caption)
        {
            case "SHOP":
                helpInfo.Add("The Shop is where you buy and sell items.\nThe shop consists of two windows:\n 1) Weapons and Upgrades\n 2) Ship Inventory\n");
                helpInfo.Add("\"Weapons and Upgrades\" contains the items\nfor sale and \"Ship Inventory\" contains the items\nyou own.");
                helpInfo.Add("To Buy or Sell an item, drag the item from one\nwindow and drop it into the other.");
                helpInfo.Add("There are 5 kinds of items in the store:\n 1) Single Use Items\n 2) Weapon Upgrades\n 3) Enhancers\n 4) Boosters\n 5) Specials\n");
                helpInfo.Add("\"Single Use\" items will appear in the bottom\nright corner of the screen and can be used by\ntapping the icon.");
                helpInfo.Add("\"Weapon Upgrades\" items enable or upgrade your\nships weapons. Once purchased they must be\nassigned to a Cannon or Missile slot on a weapon\nset in the Equip screen");
                helpInfo.Add("\"Enhancers\" items enhance your ships weapons.\nOnce purchased they must be assigned to an\nenhancer slot on a weapon set in the Equip screen.");
                helpInfo.Add("\"Boosters\" give your ships enhancers and stats\nan additional boost.\nOnce purchased they must be assigned to a\nbooster slot on a weapon set in the Equip screen.");
                helpInfo.Add("\"Specials\" have special effects tha can be used\nrepeatedly depending on their properties.\nSpecial items cannot be purchased and must be\nfound by completing certain missions or defeating\ncertain enemies.");
                break;
            case "EQUIP":
                helpInfo.Add("The Equip window is where you can\ncustomize your ships weapons.");
                helpInfo.Add("Drag items from the \"Equipable Items\" window\nand drop them on a modifier slot to assign them\nto a weapon set.");
                helpInfo.Add("Select the weapon and exit the menu to see how\nitems affect your ships weapons.");
                break;
            case "STATS":
                helpInfo.Add("\"Armor\" adds a layer over your ship that protects\nyour health.\nArmor lost is not counted as Ship Damage in the\nMission summary.");
                helpInfo.Add("\"Health\" affects the amount of damage your ship\ncan take before it is destroyed.");
                helpInfo.Add("\"Barter\" affects the percentage of the Shop price\nyou will receive when selling items to the Shop.");
                helpInfo.Add("\"Fortune\" affects how often enemies will drop gold\nand items.\nFortune also increases the possible number of\ngold bricks dropped.");
                helpInfo.Add("\"Turrets\" affects how long Wing Turrets will remain\nactive.");
                helpInfo.Add("\"Shields\" affects how long Shields will remain\nactive.");
                break;
            case "MENU":
                helpInfo.Add("Use the Menu screen to change game settings and\nto exit or restart the current mission.");
                break;
            case "ADD-INS":
                helpInfo.Add("The Add-Ins window is where you purchase\nadditional content for real money.");
                helpInfo.Add("Some add-ins are consumable and some are\npermanent.\n\nPermanent items can only be purchased once and\nare enabled for all profiles and save slots\non your device.");
                helpInfo.Add("Consumable items such as gold and attribute points\ncan be purchased continuously and applied to the\ncurrent save slot when used.");
                helpInfo.Add("To buy an add-in tap the \"Buy\" button.\nTo use a purchased add-in tap the \"Use\" button.");
                break;
        }

        return helpInfo.ToArray();
    }

    public void ToggleClickableButtons(bool enabled)
    {
        for (int i = 0; i < m_Clickable3DObjects.Length; i++)
        {
            // Destroyed children are skipped.
            if (m_Clickable3DObjects[i] != null)
                m_Clickable3DObjects[i].enabled = enabled;
        }
    }

    void Start()
    {
        // Loads add-ins before the captions are filled; AutoRotate is searched for only when not
        // assigned.
        SharedCode.AddIns.Load(true);
        UpdateAttributePointsCaption();
        UpdateGoldCaption();

        if (m_AutoRotate == null)
            m_AutoRotate = (AutoRotate)FindObjectOfType(typeof(AutoRotate));
    }

    public static void UpdateAttributePointsCaption()
    {
        if (mSelf != null)
            mSelf.m_AttributePoints.text = "x " + LevelManager.mPlayerInfo.m_AttributePoints.ToString("N0");
    }

    public static void UpdateGoldCaption()
    {
        if (mSelf != null)
            mSelf.m_Gold.text = (LevelManager.mPlayerInfo.m_Gold - LevelManager.mPlayerInfo.m_UnappliedGold).ToString("C0");
    }

    bool CheckPendingTransactions()
    {
        return false;
    }

    void HoldableButtons_OnMousePressed(HoldableButton sender)
    {
        if (IsDialogShowing == true)
            return;

        // Sound and the pending check happen only when switching to another screen; pressing the
        // current one still reinitializes it.
        if (sender.m_TextMesh.text != mLastSelectedScreen)
        {
            AudioClip_PageSwitch();

            if (CheckPendingTransactions() == true)
            {
                // On a true result the pressed button is released and the screen stays.
                sender.SetState(false);
                return;
            }

        }

        ToggleMenuForCaption(sender.m_TextMesh.text);
    }

    public void AudioClip_PageSwitch()
    {
        if (m_PageSwitchSound != null && SharedCode.GameOptions.mSoundOn == true)
            AudioSource.PlayClipAtPoint(m_PageSwitchSound, Vector3.zero, SharedCode.GameOptions.SoundVolume);
    }

    public void AudioClip_OpenMenu()
    {
        if (m_OpenMenuSound != null && SharedCode.GameOptions.mSoundOn == true)
            AudioSource.PlayClipAtPoint(m_OpenMenuSound, Vector3.zero, SharedCode.GameOptions.SoundVolume);
    }

    public void AudioClip_CloseMenu()
    {
        if (m_CloseMenuSound != null && SharedCode.GameOptions.mSoundOn == true)
            AudioSource.PlayClipAtPoint(m_CloseMenuSound, Vector3.zero, SharedCode.GameOptions.SoundVolume);
    }

    public void ToggleMenuForCaption(string caption)
    {
        // Every overlay, dialog and compound enhancer window is hidden first, so at most one
        // overlay is active after the switch.
        InventoryOverlay.mSelf.gameObject.SetActive(false);
        StatsOverlay.mSelf.gameObject.SetActive(false);
        EquipOverlay.mSelf.gameObject.SetActive(false);
        QuantitySlider.mSelf.gameObject.SetActive(false);
        AddInsOverlay.mSelf.gameObject.SetActive(false);
        MenuOverlay.mSelf.gameObject.SetActive(false);
           
        HelpDialog.mSelf.Hide();
        AddInPurchaseDialog.mSelf.Hide();
        AddInsSupportDialog.mSelf.Hide();
        StoreKitValidationDialog.mSelf.Hide();
        ConfirmationPrompt.mSelf.Hide();

        foreach (CompoundEnhancerWindow window in CompoundEnhancerWindow.mCompoundEnhancerWindows)
            window.gameObject.SetActive(false);

        mLastSelectedScreen = caption;

        for (int i = 0; i < m_ScreenButtons.Length; i++)
            m_ScreenButtons[i].SetState(m_ScreenButtons[i].m_TextMesh.text == caption);

        switch (caption)
        {
            case "SHOP":
                InventoryOverlay.mSelf.gameObject.SetActive(true);
                InventoryOverlay.mSelf.Initialize();
                break;
            case "EQUIP":
                EquipOverlay.mSelf.gameObject.SetActive(true);
                CompoundEnhancerWindow.HideAll();
                EquipOverlay.mSelf.Initialize();
                break;
            case "STATS":
                StatsOverlay.mSelf.gameObject.SetActive(true);
                StatsOverlay.mSelf.Initialize();
                break;
            case "MENU":
                MenuOverlay.mSelf.gameObject.SetActive(true);
                MenuOverlay.mSelf.Initialize();
                break;
            case "ADD-INS":
                AddInsOverlay.mSelf.gameObject.SetActive(true);
                AddInsOverlay.mSelf.Initialize();
                break;
        }
    }

    public void Show(MenuSource source)
    {
        // Deactivating first makes Toggle's SetActive(true) run a fresh disable/enable cycle even
        // if the menu was already open.
        gameObject.SetActive(false);
        m_MenuSource = source;
        Toggle(true);
        AudioClip_OpenMenu();
    }

    public void Toggle(bool Show)
    {
        QuantitySlider.mSelf.gameObject.SetActive(false);
        // Both opening and closing drop any unapplied gold, so the caption jumps to the full
        // amount.
        LevelManager.mPlayerInfo.m_UnappliedGold = 0;
        UpdateAttributePointsCaption();
        UpdateGoldCaption();

        if (m_AutoRotate != null)
            m_AutoRotate.gameObject.SetActive(!Show);

        if (Show == true)
        {
            PauseButton.mGamePaused = true;
            gameObject.SetActive(true);
            ToggleHeaderButtons();
            ToggleMenuForCaption(InventoryHUD_BG.mLastSelectedScreen);
            EventCaption.mSelf.Hide();
            // Only the menu's layer and the fade layer stay visible; with layers 8 and 9 the mask
            // is 256 | 512 = 768.
            Camera.main.cullingMask = 1 << gameObject.layer | 1 << ScreenFade.mSelf.gameObject.layer;
        }
        else
        {
            OnUnpause();
            gameObject.SetActive(false);
            PauseButton.mGamePaused = false;
            Camera.main.cullingMask = m_DefaultCullingMask;

            // Returning to the mission map reopens the details box.
            if (m_MenuSource == MenuSource.MissionMap && MissionMapDetailsBox.mSelf != null)
                MissionMapDetailsBox.mSelf.ForceOpen();
        }
    }

    /// <summary>
    /// Gameplay and Pregame both apply weapon mods; only Gameplay resumes the ship, and MissionMap
    /// does nothing.
    /// </summary>
    void OnUnpause()
    {
        switch (m_MenuSource)
        {
            case MenuSource.MissionMap:
                break;
            case MenuSource.Gameplay:
                LevelManager.UpdateWeaponMods();
                PlayerShip.mSelf.ResumeGame();
                break;
            case MenuSource.Pregame:
                LevelManager.UpdateWeaponMods();
                break;
        }
    }

    void Update()
    {
        // Checked each frame until every button and its text mesh exists, then the menu closes
        // once; the return also skips the gold countdown on those frames.
        if (m_Initialized == false)
        {
            for (int i = 0; i < m_ScreenButtons.Length; i++)
            {
                if (m_ScreenButtons[i] == null || m_ScreenButtons[i].m_TextMesh == null)
                    return;
        }
            Toggle(false);
            m_Initialized = true;
        }

        if (LevelManager.mPlayerInfo.m_UnappliedGold != 0)
        {
            float t = Time.time;

            if (m_LastUnappliedGoldUpdate + m_UpdateSpeed < t)
            {
                if (LevelManager.mPlayerInfo.m_UnappliedGold > 0)
                {
                    // The lower bound 0 stops overshoot: 400 becomes 0, not -600.
                    LevelManager.mPlayerInfo.m_UnappliedGold = Mathf.Clamp(LevelManager.mPlayerInfo.m_UnappliedGold - goldPerUpdate, 0, LevelManager.mPlayerInfo.m_UnappliedGold);
                }
                else if (LevelManager.mPlayerInfo.m_UnappliedGold < 0)
                {
                    // Negative amounts count up to zero; -2500 becomes -1500.
                    LevelManager.mPlayerInfo.m_UnappliedGold = Mathf.Clamp(LevelManager.mPlayerInfo.m_UnappliedGold + goldPerUpdate, LevelManager.mPlayerInfo.m_UnappliedGold, 0);
                }

                UpdateGoldCaption();
                m_LastUnappliedGoldUpdate = t;
            }
        }
    }
}
