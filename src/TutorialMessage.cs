using UnityEngine;

/// <summary>
/// Drives the tutorial as a sequence of steps. Each step shows a title and a typed caption, and
/// some steps then wait in Update until the player does something.
/// </summary>
public class TutorialMessage : MonoBehaviour 
{
	/// <summary>
	/// Steps run in declaration order, because IncrementTutorial adds one to the value. Reordering
	/// or inserting members changes which step follows which. Complete must stay last.
	/// </summary>
	public enum TutorialIndex
	{
		Welcome,

		Movement,
		Movement2,
		Movement3,
		Movement4,
		Movement5,

		Pickups,
		Pickups2,
		Pickups3,

		EquippingWeapons,
		EquippingWeapons3,
		EquippingWeapons4,
		EquippingWeapons5,

		Firing,
		EquippingWeapons6,

		WeaponButton,
		WeaponButton2,
		WeaponButton3,

		Store,
		Store1,
		Store2,
		Store3,
		Store4,

		Stats,
		Stats1,
		Stats2,
		Stats3,

		Complete
	};

	/// <summary>
	/// Holds the most recently awakened instance. It is cleared in OnDestroy.
	/// </summary>
	public static TutorialMessage mSelf;

	/// <summary>
	/// Starts at Movement rather than Welcome. Whoever calls Show sets the real starting step.
	/// </summary>
	private TutorialIndex m_TutorialIndex = TutorialIndex.Movement;

	private MeshFadeRecursive m_MeshFadeRecursive;

	public TextMesh m_Title;
	public TypingText m_Caption;
	private AnimateVisibility m_AnimateVisibility;

	public Clickable3DObject m_OkButton;
	public Clickable3DObject m_ReplayButton;

	public MeshRenderer m_IconBG;
	private AtlasSprite m_IconBGAtlasSprite;

	/// <summary>
	/// Indexed by position in Show: 0 is the pickup icon, 1 the pause gear, 2 the shield and 3 the
	/// store item. The order set in Awake must match those indices.
	/// </summary>
	private Atlas_WeaponIcons.SpriteNames[] m_SpriteNames;

	/// <summary>
	/// Set once a waiting step's caption has finished typing. Update only checks for the player's
	/// action while this is true.
	/// </summary>
	[HideInInspector] public bool m_WaitingOnPlayer;

	private Vector3 m_InitPosition;

	/// <summary>
	/// Read elsewhere to block the pause button. Show sets it true, then clears it only on steps
	/// that ask the player to open the menu.
	/// </summary>
	[HideInInspector] public bool m_DisablePause;
	/// <summary>
	/// Read elsewhere to block the menu's Done button. It is cleared only on steps that ask the
	/// player to close the menu.
	/// </summary>
	[HideInInspector] public bool m_DisableDone;

	// Movement tests
	private Vector3 m_playerPosition;
	/// <summary>
	/// Zero means the player has not moved yet in the Movement step. Otherwise it holds the
	/// Time.time when movement was first seen.
	/// </summary>
	private float m_ShipMovementTimeoutStarted;

	// Shot count tests
	private int m_ShotsFiredInit;

	// Use this for initialization
	void Awake()
	{
		// create the list of sprite names
		m_SpriteNames = new Atlas_WeaponIcons.SpriteNames[]
		{
			Atlas_WeaponIcons.SpriteNames.WeaponIcon_EnhancerPickup,
			Atlas_WeaponIcons.SpriteNames.PauseButton_Full,
			Atlas_WeaponIcons.SpriteNames.WeaponIcon_InvincibilityShield,
			Atlas_WeaponIcons.SpriteNames.WeaponIcon_SpiralBlast
		};


		// this is the singleton for this object
		mSelf = this;

		// reference to the fading controller script
		m_MeshFadeRecursive = gameObject.GetComponent<MeshFadeRecursive>();

		// register with the event of the fading controller
		m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(m_MeshFadeRecursive_OnFadeComplete);

		// and the ok button
		m_OkButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_OkButton_OnMouseUp);

		// reference to the caption's animator
		m_AnimateVisibility = m_Caption.GetComponent<AnimateVisibility>();

		// and then the caption's event
		m_Caption.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_Caption_OnTypingComplete);

		// disable the icon
		m_IconBG.enabled = false;

		// get references to the atlas sprite script
		m_IconBGAtlasSprite = m_IconBG.GetComponent<AtlasSprite>();

		// store the init position
		m_InitPosition = transform.position;

		// replay button event
		m_ReplayButton.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_ReplayButton_OnMouseUp);
	}

	/// <summary>
	/// The button's caption decides its action. Show sets it to "Replay" only on Complete and to
	/// "Exit Tutorial" everywhere else.
	/// </summary>
	private void m_ReplayButton_OnMouseUp (object sender, int fingerID)
	{
		if(m_ReplayButton.m_Text.text == "Exit Tutorial")
		{
			// Marks the tutorial as done even when the player quits early, so it is not forced
			// again.
			SharedCode.PlayerInfo.SaveTutorialComplete();
			LevelManager.ExitMission(false);
		}
		else
		{
			// set and apply the tutorial info
			LevelManager.mPlayerInfo = new SharedCode.PlayerInfo();
			// A fresh PlayerInfo clears the gold, items and points granted during the previous run
			// before the replay.
			LevelManager.mSelf.ApplyPlayerAndSceneInfo();
			
			// replay the tutorial
			Show(TutorialIndex.Welcome);
		}
	}

	// called when the typing is complete
	void m_Caption_OnTypingComplete (TypingText sender)
	{
		// wait as needed
		switch (m_TutorialIndex)
		{
			// These steps only start waiting for the player once the caption has fully typed. This
			// stops the player skipping a step before reading it.
			case TutorialIndex.Movement:
			case TutorialIndex.Movement3:
			case TutorialIndex.Movement4:
			case TutorialIndex.Movement5:
				m_WaitingOnPlayer = true;
				break;

			// The two enhancer crates spawn only after the text is read. This gives the player a
			// fair chance to fly over both before they drift off screen.
			case TutorialIndex.Pickups2:
				m_WaitingOnPlayer = true;
				PickupManager.mSelf.m_EnhancerPickups.ForceSpawn(new Vector3(-0.05f, -0.003f, 0f), PickupManager.mSelf.m_EnhancerPickups.m_Transform.position);
				PickupManager.mSelf.m_EnhancerPickups.ForceSpawn(new Vector3(-0.04f, -0.005f, 0f), PickupManager.mSelf.m_EnhancerPickups.m_Transform.position + new Vector3(0, 0.5f, 0));
				break;

			case TutorialIndex.EquippingWeapons:
			case TutorialIndex.EquippingWeapons3:
			case TutorialIndex.EquippingWeapons4:
			case TutorialIndex.EquippingWeapons5:
			case TutorialIndex.EquippingWeapons6:
				m_WaitingOnPlayer = true;
				break;

			case TutorialIndex.WeaponButton2:
				m_WaitingOnPlayer = true;
				// The spawn position is taken from the enhancer pickup pool's transform, not the
				// shield pool's.
				PickupManager.mSelf.m_InvincibilityShieldPickups.ForceSpawn(new Vector3(-0.05f, -0.005f, 0f), PickupManager.mSelf.m_EnhancerPickups.m_Transform.position);
				break;

			case TutorialIndex.WeaponButton3:
				m_WaitingOnPlayer = true;
				break;

			// Grants 5000 gold so the player can afford the item bought in Store4. The grant
			// happens on every visit, including replays.
			case TutorialIndex.Store1:
				LevelManager.mPlayerInfo.m_Gold += 5000;
				InventoryHUD_BG.UpdateGoldCaption();

				// update the gold caption if available
				if(PlayerHUD3D.mSelf != null)
					PlayerHUD3D.mSelf.m_Gold.text = LevelManager.mPlayerInfo.m_Gold.ToString("C0");

				m_WaitingOnPlayer = true;
				break;

			case TutorialIndex.Store2:
				m_WaitingOnPlayer = true;
				break;

			case TutorialIndex.Store4:
				m_WaitingOnPlayer = true;
				break;

			// Adds one point for Stats2 to spend. Stats2 advances once the point total is back to
			// zero. This step itself does not wait.
			case TutorialIndex.Stats:
				LevelManager.mPlayerInfo.m_AttributePoints++;
				InventoryHUD_BG.UpdateAttributePointsCaption();
				break;

			case TutorialIndex.Stats1:
				m_WaitingOnPlayer = true;
				break;

			case TutorialIndex.Stats2:
			case TutorialIndex.Stats3:
				m_WaitingOnPlayer = true;
				break;
		}

		// hide as needed
		m_AnimateVisibility.enabled	= m_WaitingOnPlayer;

		// if waiting on the player to do something, animate the text to pulse
		if(m_AnimateVisibility.enabled)
		{
			// initialize the animater in this state
			m_AnimateVisibility.Initialize();
		}
	}

	/// <summary>
	/// On Complete, this exits the mission and then still falls through to the fade-out below.
	/// </summary>
	void m_OkButton_OnMouseUp (object sender, int fingerID)
	{
		// close the message completely if this is the last tutorial
		if(m_TutorialIndex == TutorialIndex.Complete)
		{
			SharedCode.PlayerInfo.SaveTutorialComplete();
			LevelManager.ExitMission(true);
		}

		// start the fade out process
		if(m_OkButton.m_Text.text == "Retry")
		{
			m_OkButton.gameObject.SetActive(false);
			Show(m_TutorialIndex);
		}
		else
			m_MeshFadeRecursive.StartFadeOut(2);
	}

	// a fading event has completed
	void m_MeshFadeRecursive_OnFadeComplete (MeshFadeRecursive.FadeState fadeState)
	{
		// A fade-out only finishes after Ok is pressed. At that point the tutorial moves to the
		// next step. A fade-in needs no action.
		switch (fadeState)
		{
			case MeshFadeRecursive.FadeState.FadeIn: break;

			case MeshFadeRecursive.FadeState.FadeOut:

				Hide();

				// increment the tutorial index and display again
				if(IncrementTutorial())
					Show(m_TutorialIndex);

				break;
		}
	}

	// Use this for initialization
	void Start () 
	{
		// set the control type to swipe
		PlayerShip.mControlStyle = PlayerShip.ControlStyle.Swipe;

		// hide the message by default
		Hide();
	}

	// Update is called once per frame
	void Update()
	{
		// monitor as needed
		if(m_WaitingOnPlayer)
		{
			switch (m_TutorialIndex)
			{
				// Yield control tutorial, for the left-and-right circles
				case TutorialIndex.Movement:
				{
					// wait until the player has made a movement before they can move forward
					if(m_ShipMovementTimeoutStarted == 0 && 	// if the timer has not been started
						Vector3.Distance(m_playerPosition, PlayerShip.mSelf.m_Transform.position) > 0)
					{
						// we're just making sure the player actually started moving the ship
						m_ShipMovementTimeoutStarted = Time.time;
					}
					else if(m_ShipMovementTimeoutStarted > 0 && // if the player seems interested
						m_ShipMovementTimeoutStarted + 1.5f < Time.time)	// wait one-and-a-half seconds
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}

					break;
				}

				// pause the game to go to the controls menu
				case TutorialIndex.Movement3:
				{
					// has the player opened the pause menu
					if(PauseButton.mGamePaused)
					{
						m_WaitingOnPlayer = false;
					
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}

					break;
				}
					
				// go to control menu
				case TutorialIndex.Movement4:
				{
					// has the player opened the controls menu
					if(InventoryHUD_BG.mLastSelectedScreen == "MENU" &&
						MenuOverlay.mLastSelectedMenu == "Controls")
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					
					break;
				}

				// wait for the player to unpause
				case TutorialMessage.TutorialIndex.Movement5:
				{
					// has the player closed the menu
					if(!PauseButton.mGamePaused)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.Pickups2:
				{
					// The tutorial continues only when both pickup types are held. Entries 42 and
					// 43 are the items spawned for this step.
					if(LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Cannon_Standard] > 0 &&
						LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Warhead_Missile_Standard] > 0)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					// re-test if readiness
					else if(PickupManager.mSelf.m_EnhancerPickups.AreAllProjectilesAvailable())
					{
						m_WaitingOnPlayer = false;
						
						// offer a retry option
						m_OkButton.m_Text.text = "Retry";
						m_OkButton.gameObject.SetActive(true);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.EquippingWeapons:
				{
					// has the player opened the pause menu
					if(PauseButton.mGamePaused)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.EquippingWeapons3:
				{
					// has the player opened the equip screen
					if(InventoryHUD_BG.mLastSelectedScreen == "EQUIP")
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.EquippingWeapons4:
				{
					// has the player equipped both upgrades
					if(	LevelManager.mPlayerInfo.m_WeaponModifiers[(int)WeaponModWindow.WeaponSet.Set1, (int)WeaponButton.WeaponType.Warhead_Cannon_Standard] > 0 &&
						LevelManager.mPlayerInfo.m_WeaponModifiers[(int)WeaponModWindow.WeaponSet.Set1, (int)WeaponButton.WeaponType.Warhead_Missile_Standard] > 0)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.EquippingWeapons5:
				{
					// has the player closed the menu
					if(!PauseButton.mGamePaused)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.EquippingWeapons6:
				{
					// has the player fired enough shots
					if(LevelManager.mSceneInfo.m_ShotsFired - m_ShotsFiredInit >= 5)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.WeaponButton2:
				{
					// has the player picked up the shield
					if(LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_InvincibilityShield] > 0)	// shield obtained
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					// re-test if readiness
					else if(PickupManager.mSelf.m_InvincibilityShieldPickups.AreAllProjectilesAvailable())
					{
						m_WaitingOnPlayer = false;
						
						// offer a retry option
						m_OkButton.m_Text.text = "Retry";
						m_OkButton.gameObject.SetActive(true);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.WeaponButton3:
				{
					// has the player activated the shield
					if(PlayerShip.mSelf.m_Shield.gameObject.active)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.Store1:
				{
					// wait until the player has opened the menu
					if(PauseButton.mGamePaused)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.Store2:
				{
					// wait until the player has opened the shop
					if(InventoryHUD_BG.mLastSelectedScreen == "SHOP")
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					
					break;
				}

				case TutorialMessage.TutorialIndex.Store4:
				{
					// wait until the player has bought the item
					if(LevelManager.mPlayerInfo.m_WeaponItems[(int)WeaponButton.WeaponType.Useable_SpiralBlast] > 0)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}

					break;
				}

				case TutorialMessage.TutorialIndex.Stats1:
				{
					// wait until the player has opened the stats screen
					if(InventoryHUD_BG.mLastSelectedScreen == "STATS")
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}

				case TutorialMessage.TutorialIndex.Stats2:
				{
					// wait until the player has assigned the attribute point
					if(LevelManager.mPlayerInfo.m_AttributePoints == 0)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}

					break;
				}

				case TutorialMessage.TutorialIndex.Stats3:
				{
					// wait until the player has closed the menu
					if(!PauseButton.mGamePaused)
					{
						m_WaitingOnPlayer = false;
						
						// increment the tutorial index and display again
						IncrementTutorial();
						Show(m_TutorialIndex);
					}
					break;
				}
			}
		}
	}
	
	void OnDestroy()
	{
		mSelf = null;
	}

	/// <summary>
	/// Returns false once the index is at Complete, so it never moves past the last step.
	/// </summary>
	public bool IncrementTutorial()
	{
		if(m_TutorialIndex < TutorialIndex.Complete)
		{
			m_TutorialIndex++;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Wraps text into lines of at most 50 characters when the icon is shown, or 65 without it.
	/// Every word ending in a period starts a new line. Existing line breaks are replaced by
	/// spaces.
	/// </summary>
	string FormatMessage(string message)
	{
		// string array
		string[] words = message.Replace("\n", " ").Trim().Split(new string[] { " " }, System.StringSplitOptions.None);

		// clear the message and get the spcae remaining
		message = string.Empty;
		// The icon takes up part of the line, so lines are shorter when it is shown.
		int maxCharsPerLine = m_IconBG.enabled ? 50 : 65;
		int charCount = 0;

		for(int i = 0; i < words.Length; i++)
		{
			// add a line break if we're at the end of the usable space already
			if(charCount + words[i].Length + 1 >= maxCharsPerLine)
			{
				message += "\n";
				charCount = 0;
			}

			// add the word and a trailing space
			message += words[i] + " ";

			// increment the character count by the characters we added
			charCount += words[i].Length + 1;

			// add a line break after the periods
			if(words[i].EndsWith("."))
			{
				message += "\n";
				charCount = 0;
			}
		}

		return message;
	}

	/// <summary>
	/// Resets the window and configures it for the step, then types the caption. Caption typing
	/// ends in m_Caption_OnTypingComplete, which decides whether the step waits on the player.
	/// </summary>
	public void Show(TutorialIndex index)
	{
		// disable the pause button by default
		m_DisablePause = true;
		m_DisableDone = true;

		// set the tutorial index
		m_TutorialIndex = index;

		// show the message
		gameObject.SetActive(true);

		// start the fade-in process
		m_MeshFadeRecursive.StartFadeIn(2);

		// set the title
		m_Title.text = GetTitle(index);

		// automatically disable this until the caption is displayed
		m_AnimateVisibility.enabled = false;
		// Makes sure the caption is visible in case the pulse animation left it hidden.
		m_AnimateVisibility.ToggleRenderers(true);

		// reset all of the timeouts
		m_ShipMovementTimeoutStarted = 0;
		// Only EquippingWeapons6 sets a real baseline below.
		m_ShotsFiredInit = 0;

		// reset the "OK" buton text
		m_OkButton.m_Text.text = "Ok";

		// update button text
		m_ReplayButton.m_Text.text = m_TutorialIndex == TutorialIndex.Complete ? "Replay" : "Exit Tutorial";

		// highlight the caption
		m_Caption.GetComponent<Renderer>().material.color = Color.yellow;

		// configure the icon and ok button for this step
		switch (index)
		{
			// Yield control tutorial, for the left-and-right circles
			case TutorialIndex.Movement:
			{
				// Make note of the position we're in when we show this message
				m_playerPosition = PlayerShip.mSelf.m_Transform.position;
				
				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}

			case TutorialIndex.Movement3:
			{
				// the player should be capable of opening the pause menu
				m_DisablePause = false;
				
				// set the screen back to the game screen
				InventoryHUD_BG.mLastSelectedScreen = "MENU";
				
				// gear image is shown
				m_IconBGAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(m_SpriteNames[1]));
				m_IconBG.enabled = true;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}
				
			case TutorialIndex.Movement4:
			{
				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}

			case TutorialMessage.TutorialIndex.Movement5:
			{
				// selecting done should be enabled on this last screen
				m_DisableDone = false;

				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}

			case TutorialMessage.TutorialIndex.Pickups2:
			{
				// pickup image is shown
				m_IconBGAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(m_SpriteNames[0]));
				m_IconBG.enabled = true;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);
				
				break;
			}

			case TutorialIndex.EquippingWeapons:
			{
				// the player should be capable of opening the pause menu
				m_DisablePause = false;

				// gear image is shown
				m_IconBGAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(m_SpriteNames[1]));
				m_IconBG.enabled = true;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}

			case TutorialMessage.TutorialIndex.EquippingWeapons3:
			{
				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}
				
			case TutorialMessage.TutorialIndex.EquippingWeapons4:
			{
				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}
				
			case TutorialMessage.TutorialIndex.EquippingWeapons5:
			{
				// selecting done should be enabled on this last screen
				m_DisableDone = false;

				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}
				
			case TutorialMessage.TutorialIndex.EquippingWeapons6:
			{
				// remember the shot count at the start of this step
				m_ShotsFiredInit = LevelManager.mSceneInfo.m_ShotsFired;

				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}

			case TutorialIndex.WeaponButton2:
			{
				// shield image is shown
				m_IconBGAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(m_SpriteNames[2]));
				m_IconBG.enabled = true;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);
				
				break;
			}

			case TutorialIndex.WeaponButton3:
			{
				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}

			case TutorialIndex.Store1:
			{
				// the player should be capable of opening the pause menu
				m_DisablePause = false;
				
				// gear image is shown
				m_IconBGAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(m_SpriteNames[1]));
				m_IconBG.enabled = true;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}
				
			case TutorialIndex.Store2:
			{
				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}

			case TutorialIndex.Store4:
			{
				// item image is shown
				m_IconBGAtlasSprite.ApplyMesh(Atlas_WeaponIcons.GetSpriteNameString(m_SpriteNames[3]));
				m_IconBG.enabled = true;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);
				
				break;
			}

			case TutorialIndex.Stats1:
			case TutorialIndex.Stats2:
			{
				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}
				
			case TutorialIndex.Stats3:
			{
				// selecting done should be enabled on this last screen
				m_DisableDone = false;

				// image is hidden
				m_IconBG.enabled = false;
				
				// OK button is hidden
				m_OkButton.gameObject.SetActive(false);

				break;
			}

			// Shows both Ok, which exits, and Replay.
			case TutorialIndex.Complete:
				m_IconBG.enabled = false;
				m_OkButton.gameObject.SetActive(true);
				m_ReplayButton.gameObject.SetActive(true);
				break;

			default:
			{
				// image is hidden
				m_IconBG.enabled = false;

				// OK button is shown
				m_OkButton.gameObject.SetActive(true);

				// reset the caption color
				m_Caption.GetComponent<Renderer>().material.color = Color.white;

				break;
			}
		}

		// if not allowing done, this overrides everything else
		if(!m_DisableDone)
			m_DisablePause = false;

		// format the message (inserts line breaks)
		m_Caption.SetText(FormatMessage(GetMessage(index)));

		// position the window appropriately
		Vector3 position = m_InitPosition;

		// Steps that happen while the menu is open move the window to the bottom of the screen so
		// it does not cover the menu. All other steps use the starting position.
		switch (index)
		{
			case TutorialMessage.TutorialIndex.Movement4:
			case TutorialMessage.TutorialIndex.Movement5:
			case TutorialMessage.TutorialIndex.EquippingWeapons3:
			case TutorialMessage.TutorialIndex.EquippingWeapons4:
			case TutorialMessage.TutorialIndex.EquippingWeapons5:
			case TutorialMessage.TutorialIndex.Store2:
			case TutorialMessage.TutorialIndex.Store3:
			case TutorialMessage.TutorialIndex.Store4:
			case TutorialMessage.TutorialIndex.Stats:
			case TutorialMessage.TutorialIndex.Stats1:
			case TutorialMessage.TutorialIndex.Stats2:
			case TutorialMessage.TutorialIndex.Stats3:
				position = TutorialAnchor.GetPosition(TutorialAnchor.Location.BottomCenter);
				break;
		}

		// Keeps the original depth, so only the x and y positions come from the anchor.
		position.z = m_InitPosition.z;
		transform.position = position;
	}

	public string GetTitle(TutorialIndex index)
	{
		switch (index)
		{
			case TutorialIndex.Welcome:
				return "Welcome to the tutorial!";
			
			case TutorialIndex.Movement:
			case TutorialIndex.Movement2:
			case TutorialIndex.Movement3:
			case TutorialIndex.Movement4:
			case TutorialIndex.Movement5:
				return "Movement";
				
			case TutorialIndex.Firing:
				return "Firing Weapons";
				
			case TutorialIndex.Pickups:
			case TutorialIndex.Pickups2:
			case TutorialIndex.Pickups3:
				return "Pickups";
				
			case TutorialIndex.EquippingWeapons:
			case TutorialIndex.EquippingWeapons3:
			case TutorialIndex.EquippingWeapons4:
			case TutorialIndex.EquippingWeapons5:
			case TutorialIndex.EquippingWeapons6:
				return "Equiping Weapons";
				
			case TutorialIndex.WeaponButton:
			case TutorialIndex.WeaponButton2:
			case TutorialIndex.WeaponButton3:
				return "Single Use Weapons";

			case TutorialIndex.Store:
			case TutorialIndex.Store1:
			case TutorialIndex.Store2:
			case TutorialIndex.Store3:
			case TutorialIndex.Store4:
				return "Buying and Selling";

			case TutorialIndex.Stats:
			case TutorialIndex.Stats1:
			case TutorialIndex.Stats2:
			case TutorialIndex.Stats3:
				return "Ship Upgrades";

			case TutorialIndex.Complete:
				return "Tutorial Complete";

			default:
				return "undefined";
		}
	}

	public string GetMessage(TutorialIndex index)
	{
		switch (index)
		{
			case TutorialIndex.Welcome:
				return "Press \"Ok\" to move to the next tip or press \"Exit Tutorial\"\nto exit the tutorial at any time.";
			
			case TutorialIndex.Movement:
				return "Drag your finger across the screen to move the ship around.";
				
			case TutorialIndex.Movement2:
				return "Notice that the ship moves at an offset from where you first pressed the screen. This control type is called \"Swipe\"";
				
			case TutorialIndex.Movement3:
				return "Tap the pause button to enter the Ship Configuration menu.";

			case TutorialIndex.Movement4:
				return "Press the \"Controls\" button to display the controls menu.";

			case TutorialIndex.Movement5:
				return "Change the control type (if desired) and press the \"Done\" button to exit the Ship Configuration menu.";
					
			case TutorialIndex.Pickups:
				return "Weapons can be purchased from the shop or they can be picked up from dead enemies by flying over the pickup.";
				
			case TutorialIndex.Pickups2:
				return "Pick up both item crates before they move off the screen!";
				
			case TutorialIndex.Pickups3:
				return "You picked up cannon and missile upgrades.\nNow you just need to equip your new weapons!";
				
			case TutorialIndex.EquippingWeapons:
				return "Tap the pause button to enter the Ship Configuration menu.";
				
			case TutorialIndex.EquippingWeapons3:
				return "Press the \"Equip\" button at the top of the menu\nto display the Equip screen.";
				
			case TutorialIndex.EquippingWeapons4:
				return "Drag and drop the upgrades on to their corresponding slots on the top row \"Set 1\".";
				
			case TutorialIndex.EquippingWeapons5:
				return "Now click the \"Done\" button to finalize your change\nand return to the game.";
				
			case TutorialIndex.Firing:
				return "Your weapons will fire automatically when you touch\nthe screen if any weapons are equipped.";
				
			case TutorialIndex.EquippingWeapons6:
				return "Now press and hold the screen to fire at least 5 shots.";
				
			case TutorialIndex.WeaponButton:
				return "You can also pick up or buy single use weapons\nand items which have various effects.";
				
			case TutorialIndex.WeaponButton2:
				return "Pick up the shield before it\nmoves off of the screen!";
				
			case TutorialIndex.WeaponButton3:
				return "Now tap the button in the bottom right of the\nscreen to use the shield.";
				
			case TutorialIndex.Store:
				return "You can also pick up gold from dead enemies\nwhich can be used to purchase items from the shop.";
				
			case TutorialIndex.Store1:
				return "Tap the pause button to enter the\nship configuration menu";

			case TutorialIndex.Store2:
				return "Tap the \"Shop\" button at the top to open\nthe shop";

			case TutorialIndex.Store3:
				return "Items can be bought and sold by dragging them\nfrom one window to the other.";
				
			case TutorialIndex.Store4:
				return "Purchase the Saturn Missiles item!";
				
			case TutorialIndex.Stats:
				return "Your ship can also be upgraded each time your\nrank increases.";
				
			case TutorialIndex.Stats1:
				return "Tap the \"Stats\" button at the top to open\nthe Stats screen where the attribute points you\nearn can be assigned.";
				
			case TutorialIndex.Stats2:
				return "Tap a pulsing plus to assign an attribute\npoint.";
				
			case TutorialIndex.Stats3:
				return "Now click the \"Done\" button to finalize your change\nand return to the game.";
				
			case TutorialIndex.Complete:
				return string.Empty;

			default:
				return "undefined";
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
