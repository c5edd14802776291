using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The profile and save-slot screens of the "Splash" scene, driven through their buttons.
/// </summary>
public class ProfilesTests : IDisposable
{
	readonly string m_Dir;
	string m_LoadedScene;

	/// <summary>
	/// Profile, slot and difficulty are static and cleared, so no test begins with an earlier
	/// choice. Each test then starts on the profile screen.
	/// </summary>
	public ProfilesTests()
	{
		m_Dir = TestScene.Open();
		Engine.OnLoadLevel = name => m_LoadedScene = name;
		Profiles.mCurrentProfile = string.Empty;
		SaveSlots.mCurrentSaveSlotID = string.Empty;
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		BuildSplash();
	}

	public void Dispose()
	{
		Engine.OnLoadLevel = null;
		TestScene.Close(m_Dir);
	}

	/// <summary>
	/// The scene as it is saved: the save-slot screen inactive until a profile is chosen.
	/// </summary>
	static void BuildSplash()
	{
		// BuildSplash runs again mid-test; this keeps a single main camera.
		if (Camera.main == null)
			TestScene.MainCamera();
		TestScene.DifficultyBar();
		// Built before SaveSlots, which takes it. The false argument builds this prompt and the
		// slot screen inactive, as in the saved scene.
		DeleteSaveGameConfirmationPrompt deleteSlot = TestScene.Build<DeleteSaveGameConfirmationPrompt>("DeleteSaveGame", null, (p, t) =>
		{
			p.m_ButtonCancel = TestScene.Button(t, -2f, -2f, "No");
			p.m_ButtonYes = TestScene.Button(t, 2f, -2f, "Delete it");
			p.m_Caption = TestScene.Text(t);
		}, false);
		SaveSlots saveSlots = TestScene.Build<SaveSlots>("SaveSlots", null, (s, t) =>
		{
			s.m_ButtonGroup = TestScene.Child(t, "List", 0f, 0f);
			s.m_ButtonNew = TestScene.Button(s.m_ButtonGroup.transform, 3f, -4.5f, "New Game");
			s.m_ButtonBack = TestScene.Button(s.m_ButtonGroup.transform, -3f, -4.5f, "Profiles");
			s.m_Heading = TestScene.Text(t);
			s.m_SlotButtonPrefab = TestScene.Prefab(TestScene.Button(null, -3f, 2f), "SlotButton");
			s.m_DifficultyButtonPrefab = TestScene.Prefab(TestScene.Button(null, 0f, 2f, "Difficulty"), "DifficultyButton");
			s.m_DeleteButtonPrefab = TestScene.Prefab(TestScene.Button(null, 2f, 2f, "Delete Slot"), "DeleteSlotButton");
			s.m_DeletePrompt = deleteSlot;
		}, false);
		InputScreen input = TestScene.Build<InputScreen>("InputScreen", null, (i, t) =>
		{
			i.m_TextInput = TestScene.Button(t, 0f, 1f);
			i.m_ButtonCancel = TestScene.Button(t, -2f, -1f, "Cancel");
			i.m_ButtonOk = TestScene.Button(t, 2f, -1f, "Create");
		});
		DeleteProfilePrompt deleteProfile = TestScene.Build<DeleteProfilePrompt>("DeleteProfile", null, (p, t) =>
		{
			p.m_ButtonCancel = TestScene.Button(t, -2f, -2f, "No");
			p.m_ButtonYes = TestScene.Button(t, 2f, -2f, "Yes, delete");
			p.m_Caption = TestScene.Text(t);
		});
		ErrorMessageDialog error = TestScene.Build<ErrorMessageDialog>("Error", null, (e, t) =>
		{
			e.m_ButtonOk = TestScene.Button(t, 0f, -3f, "Close");
			e.m_Caption = TestScene.Text(t);
		});
		// Built last, because it is handed the input screen, prompts, error dialog and slot screen
		// made above.
		TestScene.Build<Profiles>("Profiles", null, (p, t) =>
		{
			p.m_ButtonGroup = TestScene.Child(t, "List", 0f, 0f);
			p.m_ButtonNew = TestScene.Button(p.m_ButtonGroup.transform, 3f, -4f, "New Profile");
			p.m_ProfileButtonPrefab = TestScene.Prefab(TestScene.Button(null, -3f, 3f), "ProfileButton");
			p.m_DeleteButtonPrefab = TestScene.Prefab(TestScene.Button(null, -1f, 3f, "Delete"), "DeleteProfileButton");
			p.m_InputScreen = input;
			p.m_DeleteProfilePrompt = deleteProfile;
			p.m_ErrorMessage = error;
			p.m_SaveSlots = saveSlots;
		});
		TestScene.Step();
	}

	static void CreateProfile(string name)
	{
		TestScene.Click(TestScene.Find("New Profile"));
		// typed on the on-screen keyboard that the text field opens
		TestScene.Click(InputScreen.mSelf.m_TextInput);
		// Filling the text and marking the keyboard done and inactive is how a finished entry
		// looks. The step lets the input screen take it in before Create.
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
		keyboard.text = name;
		keyboard.done = true;
		keyboard.active = false;
		TestScene.Step();
		TestScene.Click(TestScene.Find("Create"));
	}

	[Fact]
	public void ProfileIsCreatedChosenAndDeleted()
	{
		CreateProfile("Ann");
		Assert.False(InputScreen.mSelf.gameObject.activeSelf);

		TestScene.Click(TestScene.Find("Ann"));
		Assert.Equal("Ann", Profiles.mCurrentProfile);
		Assert.False(Profiles.mSelf.gameObject.activeSelf);
		Assert.True(SaveSlots.mSelf.gameObject.activeSelf);

		TestScene.Click(TestScene.Find("Profiles"));
		TestScene.Click(TestScene.Find("Delete"));
		Assert.True(DeleteProfilePrompt.mSelf.gameObject.activeSelf);
		TestScene.Click(TestScene.Find("Yes, delete"));

		TestScene.Step();
		Assert.Null(TestScene.Find("Ann"));
		// The profile is gone from the stored document too, not only from the screen.
		Assert.Null(Profiles.GetProfileNode(Profiles.LoadDocument(), "Ann"));
	}

	[Fact]
	public void EmptyOrTakenProfileNameIsRefused()
	{
		// A blank name is refused: the input screen stays open and an error shows, closed with its
		// "Close" button.
		CreateProfile("  ");
		Assert.True(InputScreen.mSelf.gameObject.activeSelf);
		Assert.Empty(Profiles.LoadDocument().DocumentElement.SelectNodes("Profile"));
		TestScene.Click(TestScene.Find("Close"));

		// Cancel leaves the input screen, so the next CreateProfile starts from New Profile.
		TestScene.Click(TestScene.Find("Cancel"));
		CreateProfile("Ann");
		// A second "Ann" is refused too, leaving one Profile node.
		CreateProfile("Ann");
		Assert.True(InputScreen.mSelf.gameObject.activeSelf);
		Assert.Single(Profiles.LoadDocument().DocumentElement.SelectNodes("Profile"));
	}

	[Fact]
	public void SaveSlotIsStartedAtDifficultyContinuedAndDeleted()
	{
		CreateProfile("Ann");
		TestScene.Click(TestScene.Find("Ann"));

		// new game two levels up; the profile has not had the tutorial yet
		TestScene.Click(TestScene.Find("New Game"));
		// Two steps up from Easy give hard, the value stored in the slot.
		TestScene.Click(TestScene.Find("Up"));
		TestScene.Click(TestScene.Find("Up"));
		TestScene.Click(TestScene.Find("Ok"));
		TestScene.Run(1.5f);
		// Tutorial, because this profile has no TutorialComplete yet.
		Assert.Equal("Tutorial", m_LoadedScene);
		Assert.Equal("1", SaveSlots.mCurrentSaveSlotID);
		Assert.Contains("Difficulty=\"hard\"", PlayerPrefs.GetString(SaveSlots.CurrentSaveKey));

		// back in the menus, the slot continues at its difficulty
		SaveSlots.mCurrentDifficulty = SaveSlots.Difficulty.Easy;
		BuildSplash();
		TestScene.Click(TestScene.Find("Ann"));
		TestScene.Click(TestScene.Find("Save Slot 1"));
		TestScene.Run(1.5f);
		Assert.Equal("MissionMap", m_LoadedScene);
		Assert.Equal(SaveSlots.Difficulty.hard, SaveSlots.mCurrentDifficulty);

		BuildSplash();
		TestScene.Click(TestScene.Find("Ann"));
		TestScene.Click(TestScene.Find("Delete Slot"));
		TestScene.Click(TestScene.Find("Delete it"));
		TestScene.Step();
		Assert.Null(TestScene.Find("Save Slot 1"));
		// Deleting also removes the slot's PlayerPrefs key.
		Assert.False(PlayerPrefs.HasKey(SaveSlots.GetSaveKey("Ann", "1")));
	}

	[Fact]
	public void SlotDifficultyChangesOnlyWhenConfirmed()
	{
		CreateProfile("Ann");
		TestScene.Click(TestScene.Find("Ann"));
		// Marked done so New Game goes to MissionMap rather than Tutorial.
		Profiles.SetProfileAttribute("TutorialComplete", "1");
		TestScene.Click(TestScene.Find("New Game"));
		TestScene.Click(TestScene.Find("Ok"));
		TestScene.Run(1.5f);
		Assert.Equal("MissionMap", m_LoadedScene);

		BuildSplash();
		TestScene.Click(TestScene.Find("Ann"));
		TestScene.Click(TestScene.Find("Difficulty"));
		TestScene.Click(TestScene.Find("Up"));
		TestScene.Click(TestScene.Find("Ok"));
		// Changing an existing slot's difficulty asks first.
		Assert.True(ConfirmationPrompt.mSelf.gameObject.activeSelf);

		// cancelling the warning closes the whole bar, as Back does
		TestScene.Click(TestScene.Find("Cancel"));
		Assert.False(DifficultySelectionBar.mSelf.gameObject.activeSelf);
		Assert.NotNull(TestScene.Find("Save Slot 1"));

		TestScene.Click(TestScene.Find("Difficulty"));
		TestScene.Click(TestScene.Find("Up"));
		TestScene.Click(TestScene.Find("Ok"));
		TestScene.Click(TestScene.Find("Yes"));
		// Reloaded so the Normal checked is the saved value, one step up from Easy.
		LevelManager.LoadPlayerInfo();
		Assert.Equal(SaveSlots.Difficulty.Normal, SaveSlots.mCurrentDifficulty);
	}
}
