using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The smaller screens: options, controls and graphics quality; the advanced ranks offer; the
/// credits with their offer to advance the difficulty.
/// </summary>
public class MenusTests : IDisposable
{
	readonly string m_Dir;
	string m_LoadedScene;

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

	static Clickable3DCheckbox Check(Transform parent, float x, float y, string label)
	{
		return TestScene.Button(parent, x, y, label).gameObject.AddComponent<Clickable3DCheckbox>();
	}

	static Clickable3DCheckbox[] Pair(Clickable3DCheckbox on, Clickable3DCheckbox off)
	{
		on.m_Siblings = off.m_Siblings = new Clickable3DCheckbox[] { on, off };
		return on.m_Siblings;
	}

	static HoldableButton[] Holdables(Transform parent, float y, params string[] captions)
	{
		HoldableButton[] buttons = new HoldableButton[captions.Length];
		for (int i = 0; i < captions.Length; i++)
			buttons[i] = TestScene.Button(parent, -6f + i, y, captions[i]).gameObject.AddComponent<HoldableButton>();
		return buttons;
	}

	[Fact]
	public void OptionsControlsAndGraphicsQualityAreChosenAndKept()
	{
		OptionsMenu options = TestScene.Build<OptionsMenu>("OptionsMenu", null, (o, t) =>
		{
			Pair(o.m_Sound_On = Check(t, -6f, 4.5f, "Sound On"), o.m_Sound_Off = Check(t, -5f, 4.5f, "Sound Off"));
			Pair(o.m_DamageCaption_On = Check(t, -4f, 4.5f, "Captions On"), o.m_DamageCaption_Off = Check(t, -3f, 4.5f, "Captions Off"));
			Pair(o.m_ItemLayout_Vertical = Check(t, -2f, 4.5f, "Vertical"), o.m_ItemLayout_Horizontal = Check(t, -1f, 4.5f, "Horizontal"));
			o.m_MusicVolume = TestScene.Bar(t, 3f, 4.5f, 3f);
			o.m_MusicVolumeValue = TestScene.Text(t);
			o.m_SoundVolume = TestScene.Bar(t, 3f, 3.5f, 3f);
			o.m_SoundVolumeValue = TestScene.Text(t);
		});
		TestScene.Build<ControlType>("ControlType", null, (c, t) =>
		{
			c.m_MainButtons = Holdables(t, 1f, "Touch", "Swipe", "Stick", "Tilt");
			c.m_Calibrate = TestScene.Button(t, -1f, 1f, "Calibrate").gameObject.AddComponent<HoldableButton>();
			c.m_InvertForwardCheckbox = Check(t, 0f, 1f, "Invert");
			c.m_SensitivityScrollbar = TestScene.Bar(t, 3f, 2.5f, 3f);
			c.m_SensitivityText = TestScene.Text(t);
			c.m_DescriptionText = TestScene.Text(t);
			c.m_Orientation_Text = TestScene.Text(t);
			c.m_OrientationCaption_Text = TestScene.Text(t);
		});
		TestScene.Build<GraphicsType>("GraphicsType", null, (g, t) =>
		{
			g.m_MainButtons = Holdables(t, -1f, "Fastest", "Normal", "High Res");
			g.m_ApplyingMessage = TestScene.Child(t, "Applying", 0f, -2f);
			g.m_DescriptionText = TestScene.Text(t);
		});
		TestScene.Step();

		TestScene.Click(TestScene.Find("Sound Off"));
		TestScene.Drag(new Vector3(1.7f, 4.5f, 0f), new Vector3(3f, 4.5f, 0f));
		TestScene.Click(TestScene.Find("Stick"));
		TestScene.Click(TestScene.Find("Fastest"));
		TestScene.Run(0.6f);
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);

		// closing the options panel stores them
		options.gameObject.SetActive(false);
		SharedCode.GameOptions.mSoundOn = true;
		SharedCode.GameOptions.Load();
		PlayerShip.LoadControlSettings();
		Assert.False(SharedCode.GameOptions.mSoundOn);
		Assert.Equal(0.5f, SharedCode.GameOptions.MusicVolume, 3);
		Assert.Equal(PlayerShip.ControlStyle.Thumbstick, PlayerShip.mControlStyle);
		Assert.Equal((int)QualityLevel.Fastest, PlayerPrefs.GetInt("QualityLevel", -1));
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
		TestScene.Step();

		// as the experience meter offers it
		AdvancedRankPrompt.mSelf.Show();
		Assert.True(PauseButton.mGamePaused);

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
		LevelManager.mPlayerInfo.Save(false);

		TestScene.Build<ScreenFade>("ScreenFade", null, (f, t) => { });
		TestScene.Build<ConfirmationPrompt>("ConfirmationPrompt", null, (p, t) =>
		{
			p.m_ButtonCancel = TestScene.Button(t, -1f, 4.5f, "Cancel");
			p.m_ButtonYes = TestScene.Button(t, 1f, 4.5f, "Yes");
			p.m_Caption = TestScene.Text(t);
		});
		TestScene.Build<DifficultySelectionBar>("DifficultySelectionBar", null, (b, t) =>
		{
			b.m_Button_Down = TestScene.Button(t, -3f, -1f, "Down");
			b.m_Button_Up = TestScene.Button(t, 3f, -1f, "Up");
			b.m_Button_Ok = TestScene.Button(t, 1f, -3.5f, "Ok");
			b.m_Button_Back = TestScene.Button(t, -1f, -3.5f, "Cancel Bar");
			b.m_Placeholder = TestScene.Child(t, "Placeholder", 0f, -1f).AddComponent<MeshRenderer>();
			b.m_Heading = TestScene.Text(t);
			b.m_SubDescription = TestScene.Text(t);
			b.m_Warning = TestScene.Text(t);
			GameObject block = new GameObject("Block");
			b.m_BlockPrefab = block.AddComponent<MeshRenderer>();
			Resources.Register("Block", block);
		});
		TestScene.Build<AdvanceDifficultyMessage>("AdvanceDifficultyMessage", null, (m, t) =>
		{
			TestScene.Fading(t.gameObject);
			m.m_Caption = TestScene.Text(t).gameObject.AddComponent<TypingText>();
			m.m_Burron_Back = TestScene.Button(t, -3f, -2.5f, "Back");
			m.m_Burron_Advance = TestScene.Button(t, 3f, -2.5f, "Advance");
		});
		GameObject caption = new GameObject("AnimatedText");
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
		TestScene.Click(TestScene.Find("Ok"));
		TestScene.Click(TestScene.Find("Yes"));
		TestScene.Run(1f);

		Assert.Equal("MissionMap", m_LoadedScene);
		Assert.Equal(SaveSlots.Difficulty.hard, SaveSlots.mCurrentDifficulty);
		LevelManager.LoadPlayerInfo();
		Assert.Equal(SaveSlots.Difficulty.hard, SaveSlots.mCurrentDifficulty);
		Assert.Equal(-1, LevelManager.mPlayerInfo.m_HighestMissionCompleted);
		Assert.Equal(700, LevelManager.mPlayerInfo.m_Gold);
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
		Assert.Equal("pressed3 pressed4 up4 ", heard);

		// a press that began elsewhere, and a switched-off button, are not heard
		TestScene.Drag(new Vector3(-2f, 1f, 0f), button.transform.position);
		button.enabled = false;
		TestScene.Click(button);
		Assert.Equal("pressed3 pressed4 up4 ", heard);
	}

	static void Touch(int finger, Vector3 position, TouchPhase phase)
	{
		Input.SetTouches(new Touch { fingerId = finger, position = position, phase = phase });
		TestScene.Step();
		Input.SetTouches();
	}
}
