using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The smaller screens: options, controls and graphics quality; the advanced ranks offer; the
/// credits with their offer to advance the difficulty; the immediate-mode game menu.
/// </summary>
public class MenusTests : IDisposable
{
	readonly string m_Dir;
	string m_LoadedScene;

	/// <summary>
	/// OnLoadLevel records the scene name instead of loading it. The hook and mGamePaused are
	/// static, so both are set here and Dispose clears the hook to keep tests apart.
	/// </summary>
	public MenusTests()
	{
		m_Dir = TestScene.Open();
		Engine.OnLoadLevel = name => m_LoadedScene = name;
		PauseButton.mGamePaused = false;
	}

	public void Dispose()
	{
		Engine.OnLoadLevel = null;
		TestScene.Close(m_Dir);
	}

	[Fact]
	public void OptionsControlsAndGraphicsQualityAreChosenAndKept()
	{
		TestScene.MenuPanels(null);
		TestScene.Step();

		TestScene.Click(TestScene.Find("Sound Off"));
		TestScene.Drag(new Vector3(1.7f, 4.5f, 0f), new Vector3(3f, 4.5f, 0f));
		TestScene.Click(TestScene.Find("Stick"));
		TestScene.Click(TestScene.Find("Fastest"));
		TestScene.Run(0.6f);
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);

		// closing the options panel stores them; the next run reads them back
		OptionsMenu.mSelf.gameObject.SetActive(false);
		Assert.Equal((int)QualityLevel.Fastest, PlayerPrefs.GetInt("QualityLevel", -1));
		// Engine.Reset stands in for a fresh run. The asserts below then see only what was stored,
		// not what the panel left in memory.
		Engine.Reset();
		SharedCode.GameOptions.Load();
		PlayerShip.LoadControlSettings();
		Assert.False(SharedCode.GameOptions.mSoundOn);
		// Compared to three decimal places.
		Assert.Equal(0.5f, SharedCode.GameOptions.MusicVolume, 3);
		Assert.Equal(PlayerShip.ControlStyle.Thumbstick, PlayerShip.mControlStyle);
	}

	[Fact]
	public void AdvancedRanksOfferLeadsToItsConfirmationAndBack()
	{
		TestScene.Build<AdvancedRanksConfirmationPrompt>("AdvancedRanksConfirmation", null, (p, t) =>
		{
			p.m_Close = TestScene.Button(t, -2f, -2f, "Close");
			p.m_GoBack = TestScene.Button(t, 2f, -2f, "Go Back");
		});
		TestScene.Build<AdvancedRankPrompt>("AdvancedRankPrompt", null, (p, t) =>
		{
			p.m_Button_Unlock = TestScene.Button(t, -2f, -3f, "Unlock");
			p.m_Button_NoThanks = TestScene.Button(t, 2f, -3f, "No Thanks");
		});
		// One frame so the built prompts have started before Show is called.
		TestScene.Step();

		// as the experience meter offers it
		AdvancedRankPrompt.mSelf.Show();
		// The game stays paused through No Thanks and Go Back; only Close on the confirmation
		// unpauses it.
		Assert.True(PauseButton.mGamePaused);

		// No Thanks does not close the offer but swaps it for its confirmation.
		TestScene.Click(TestScene.Find("No Thanks"));
		Assert.False(AdvancedRankPrompt.mSelf.gameObject.activeSelf);
		Assert.True(AdvancedRanksConfirmationPrompt.mSelf.gameObject.activeSelf);

		TestScene.Click(TestScene.Find("Go Back"));
		Assert.True(AdvancedRankPrompt.mSelf.gameObject.activeSelf);
		Assert.True(PauseButton.mGamePaused);

		TestScene.Click(TestScene.Find("No Thanks"));
		TestScene.Click(TestScene.Find("Close"));
		Assert.False(AdvancedRanksConfirmationPrompt.mSelf.gameObject.activeSelf);
		Assert.False(PauseButton.mGamePaused);
	}

	[Fact]
	public void CreditsOfferTheNextDifficultyAndResetTheSlot()
	{
		// a slot that finished the journey on Normal
		Profiles.mCurrentProfile = "Ann";
		SaveSlots.mCurrentSaveSlotID = "1";
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Normal;
		LevelManager.mPlayerInfo = new SharedCode.PlayerInfo();
		LevelManager.mPlayerInfo.m_HighestMissionCompleted = 29;
		LevelManager.mPlayerInfo.m_Gold = 700;
		MissionMap.mSelectedMission = MissionMap.Missions.Mission1;
		// Save(true) runs with a selected mission and its scene requirements, as after a mission.
		// The end checks that the reset left that mission's StarsHealth empty.
		LevelManager.mSceneInfo = new SceneInfo();
		LevelManager.mSceneInfo.SetRequirements(60f, 1, 100);
		LevelManager.mPlayerInfo.Save(true);

		// The Advance button opens this difficulty bar.
		TestScene.DifficultyBar();
		TestScene.Build<AdvanceDifficultyMessage>("AdvanceDifficultyMessage", null, (m, t) =>
		{
			TestScene.Fading(t.gameObject);
			m.m_Caption = TestScene.Text(t).gameObject.AddComponent<TypingText>();
			m.m_Burron_Back = TestScene.Button(t, -3f, -2.5f, "Back");
			m.m_Burron_Advance = TestScene.Button(t, 3f, -2.5f, "Advance");
		});
		GameObject caption = new GameObject("AnimatedText");
		// Kept inactive so the template registered with Resources does not run as a caption of its
		// own.
		caption.SetActive(false);
		caption.AddComponent<MeshRenderer>();
		caption.AddComponent<TextMesh>();
		caption.AddComponent<Animation>().clip = new AnimationClip { name = "Roll" };
		AnimatedText captionPrefab = caption.AddComponent<AnimatedText>();
		Resources.Register("AnimatedText", caption);
		TestScene.Build<AnimatedTextManager>("Credits", null, (m, t) =>
		{
			t.gameObject.AddComponent<ScreenCredits>();
			m.m_Prefab = captionPrefab;
		});

		// the screen fades in, the captions roll, then the offer appears
		TestScene.Run(45f);
		Assert.True(AdvanceDifficultyMessage.mSelf.gameObject.activeSelf);

		TestScene.Click(TestScene.Find("Advance"));
		Assert.True(DifficultySelectionBar.mSelf.gameObject.activeSelf);
		// The bar's Ok brings up a confirmation, and Yes accepts it.
		TestScene.Click(TestScene.Find("Ok"));
		TestScene.Click(TestScene.Find("Yes"));
		TestScene.Run(1f);

		Assert.Equal("MissionMap", m_LoadedScene);
		Assert.Equal(SaveSlots.Difficulty.hard, SaveSlots.mCurrentDifficulty);
		// Reloading shows the slot was saved at hard. Progress is reset to -1, while the 700 gold
		// carries over.
		LevelManager.LoadPlayerInfo();
		Assert.Equal(SaveSlots.Difficulty.hard, SaveSlots.mCurrentDifficulty);
		Assert.Equal(-1, LevelManager.mPlayerInfo.m_HighestMissionCompleted);
		Assert.Equal(700, LevelManager.mPlayerInfo.m_Gold);
		Assert.Equal(string.Empty, SharedCode.PlayerInfo.GetMissionNode(MissionMap.Missions.Mission1).GetAttributeValue("StarsHealth"));
	}

	[Fact]
	public void ButtonAnswersOnlyPressesThatBeganOnItAndOnlyWhileEnabled()
	{
		Clickable3DObject button = TestScene.Button(null, 2f, 1f, "Button");
		string heard = string.Empty;
		button.OnMousePressed += (sender, finger) => heard += "pressed" + finger + " ";
		button.OnMouseUp += (sender, finger) => heard += "up" + finger + " ";
		TestScene.Step();
		Vector3 on = Camera.main.WorldToScreenPoint(button.transform.position);
		Vector3 off = Camera.main.WorldToScreenPoint(new Vector3(-2f, 1f, 0f));

		// a finger that slides off before lifting, then one that lifts on it
		Touch(3, on, TouchPhase.Began);
		Touch(3, off, TouchPhase.Ended);
		Touch(4, on, TouchPhase.Began);
		Touch(4, on, TouchPhase.Ended);
		// No up3: a lift off the button is not reported, even for the finger that pressed it.
		Assert.Equal("pressed3 pressed4 up4 ", heard);

		// a press that began elsewhere, and a switched-off button, are not heard
		TestScene.Drag(new Vector3(-2f, 1f, 0f), button.transform.position);
		button.enabled = false;
		TestScene.Click(button);
		Assert.Equal("pressed3 pressed4 up4 ", heard);
	}

	[Fact]
	public void GameMenuRaisesThePressedCaptionUnlessItsInputIsDisabled()
	{
		GameMenu menu = new GameObject("GameMenu").AddComponent<GameMenu>();
		menu.m_ButtonCaptions = new[] { "Resume", "Quit" };
		string heard = string.Empty;
		menu.ButtonClicked += (sender, caption) => heard += caption + " ";

		// the second of two buttons sits 35 below the screen's centre (GUI space runs down); a
		// press there raises its caption once, and again with the input disabled raises nothing
		Input.mousePosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f - 35f, 0f);
		for (int i = 0; i < 2; i++)
		{
			// Down and up fall on separate frames, as in a real click.
			Input.SetMouseButton(0, true);
			TestScene.Step();
			Input.SetMouseButton(0, false);
			TestScene.Step();
			Assert.Equal("Quit ", heard);
			// Takes effect only for the second pass, whose assert shows nothing more was raised.
			menu.m_DisableInput = true;
		}
	}

	/// <summary>
	/// Holds the touch for one frame, then clears touches so it does not carry into the next step.
	/// </summary>
	static void Touch(int finger, Vector3 position, TouchPhase phase)
	{
		Input.SetTouches(new Touch { fingerId = finger, position = position, phase = phase });
		TestScene.Step();
		Input.SetTouches();
	}
}
