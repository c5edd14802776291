using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;
using UnityEngine;
using Xunit;
using static TestScene;

/// <summary>
/// The web screens against the stand-in data server, started in-process on a free loopback port
/// with a copy of its sample data (member pilot/secret, promo code WELCOME, receipt 1000000001).
/// </summary>
public class WebTests : IDisposable
{
	readonly string m_Dir;
	readonly string m_DataFile;
	readonly string m_Prefix;

	public WebTests()
	{
		m_Dir = Open();
		m_DataFile = Path.Combine(m_Dir, "data.xml");
		// The server works on a per-test copy, so tests that change members or devices leave the
		// sample data untouched.
		File.Copy(Path.Combine(AppContext.BaseDirectory, "data.xml"), m_DataFile);

		// Port 0 lets the OS pick a free loopback port. The probe is stopped only to release that
		// port for the server.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		m_Prefix = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// The address is set before WebInterface is created and cleared again in Dispose.
		Environment.SetEnvironmentVariable("SPACECOMMANDO_SERVER", m_Prefix);
		DataServer.Start(m_Prefix, m_DataFile);

		new GameObject("WebInterface").AddComponent<WebInterface>();
	}

	public void Dispose()
	{
		// The server stops before the variable is cleared and the scene closed.
		DataServer.Stop();
		Environment.SetEnvironmentVariable("SPACECOMMANDO_SERVER", null);
		Close(m_Dir);
	}

	#region Scene building and input

	static T Build<T>(Action<T, Transform> fields) where T : MonoBehaviour
	{
		return TestScene.Build<T>(typeof(T).Name, null, fields);
	}

	static InputField Field(Clickable3DObject button)
	{
		return button.gameObject.AddComponent<InputField>();
	}

	/// <summary>
	/// The OK button and caption are made before the dialog component is added, then assigned to
	/// it.
	/// </summary>
	static ErrorMessageDialog Error(Transform parent, float x)
	{
		GameObject go = new GameObject("Error");
		go.transform.parent = parent;
		Clickable3DObject ok = Button(go.transform, x, -3f);
		TextMesh caption = Text(go.transform);
		ErrorMessageDialog d = go.AddComponent<ErrorMessageDialog>();
		d.m_ButtonOk = ok;
		d.m_Caption = caption;
		return d;
	}

	/// <summary>
	/// The click focuses the field. The trailing newline acts as Return and completes the entry
	/// during the Step.
	/// </summary>
	static void Type(Clickable3DObject button, string text)
	{
		Click(button);
		Input.inputString = text + "\n";
		Step();
	}

	#endregion

	#region Screens

	static void SignInFields(LeaderBoardSignIn d, Transform t, float x)
	{
		d.m_GamertagButton = Button(t, x, 2f); d.m_PasswordButton = Button(t, x, 1f);
		d.m_BackButton = Button(t, x, 0f); d.m_OkButton = Button(t, x, -1f); d.m_JoinButton = Button(t, x, -2f);
		d.m_GamertagField = Field(d.m_GamertagButton); d.m_PasswordField = Field(d.m_PasswordButton);
		d.m_PasswordField.m_IsPassword = true;
		d.m_Heading = Text(t); d.m_Description = Text(t);
		// No camera tag is given to the dialog.
		d.m_ErrorMessage = Error(t, x); d.m_CameraTag = "";
	}

	static LeaderBoardSignIn SignInScreen(GameObject parent)
	{
		// The Step lets the dialog's own startup run before Show.
		LeaderBoardSignIn s = Build<LeaderBoardSignIn>((d, t) => SignInFields(d, t, -4f));
		Step();
		s.Show(parent);
		return s;
	}

	static InputPromoCodeDialog PromoScreen()
	{
		InputPromoCodeDialog p = Build<InputPromoCodeDialog>((d, t) =>
		{
			d.m_TextFieldButton = Button(t, 4f, 2f); d.m_TextField = Field(d.m_TextFieldButton);
			d.m_BackButton = Button(t, 4f, 1f); d.m_OkButton = Button(t, 4f, 0f); d.m_PromotionsShortcut = Button(t, 4f, -1f);
			d.m_Heading = Text(t); d.m_Description = Text(t);
			d.m_ErrorMessage = Error(t, 4f); d.m_CameraTag = "";
		});
		Step();
		return p;
	}

	static StoreKitValidationDialog ValidationDialog()
	{
		StoreKitValidationDialog v = Build<StoreKitValidationDialog>((d, t) => d.m_Caption = Text(t));
		Step();
		return v;
	}

	/// <summary>
	/// The devices screen with its prefabs: the sign-in dialog, the confirmation prompt and a row.
	/// </summary>
	static ScreenDeviceData DevicesScreen()
	{
		LeaderBoardSignIn dialog = TestScene.Prefab<LeaderBoardSignIn>("LeaderBoardSignIn", (d, t) =>
		{
			SignInFields(d, t, 2f);
			t.gameObject.AddComponent<DeviceDataSignInDialog>();
		});
		ConfirmationPrompt prompt = TestScene.Prefab<ConfirmationPrompt>("ConfirmationPrompt", (d, t) =>
		{
			d.m_ButtonYes = Button(t, 6f, 3f); d.m_ButtonCancel = Button(t, 6f, 2f); d.m_Caption = Text(t);
		});
		DeviceDataRow row = TestScene.Prefab<DeviceDataRow>("DeviceDataRow", (d, t) =>
		{
			d.m_DeviceModel = Text(t); d.m_LastUpdate = Text(t); d.m_Button_Restore = Button(t, -2f, 3f);
		});

		ScreenDeviceData s = Build<ScreenDeviceData>((d, t) =>
		{
			d.m_SignInDialogPrefab = dialog.GetComponent<DeviceDataSignInDialog>(); d.m_ConfirmationPromptPrefab = prompt; d.m_DatarowPrefab = row;
			d.m_Button_SignIn = Button(t, -6f, -2f); d.m_Button_RegisterDevice = Button(t, -6f, -3f); d.m_Button_Back = Button(t, -6f, -4f);
			d.m_RestoreStatus = Text(t); d.m_Message = Text(t);
			d.m_SignInMessage = Text(t).gameObject; d.m_ErrorMessage = Text(t).gameObject;
		});
		// Two Steps let the screen start and finish its first status request before the test reads
		// it.
		Step();
		Step();
		return s;
	}

	#endregion

	[Fact]
	public void LeaderboardSignIn_SignsMemberIn_AndWrongPasswordShowsServerMessage()
	{
		GameObject parent = new GameObject("MissionMap");
		LeaderBoardSignIn s = SignInScreen(parent);

		Type(s.m_GamertagButton, "pilot");
		Type(s.m_PasswordButton, "wrong");
		Click(s.m_OkButton);
		Step();
		Assert.True(s.m_ErrorMessage.gameObject.activeSelf);
		Assert.Equal("The member name or password is incorrect.", s.m_ErrorMessage.m_Caption.text);

		// Return completes the typed password; the field shows its mask
		Click(s.m_ErrorMessage.m_ButtonOk);
		Type(s.m_PasswordButton, "secret");
		Assert.Equal("******", s.m_PasswordButton.m_Text.text);
		Click(s.m_OkButton);
		Step();
		// Member pilot has ID 1 in the sample data.
		Assert.Equal("1", Profiles.GetRootAttribute("UserID", "0"));
		Assert.Equal("pilot", Profiles.GetRootAttribute("UserName", ""));
		Assert.False(s.gameObject.activeSelf);
		Assert.True(parent.activeSelf);
	}

	[Fact]
	public void PromoCode_IsRedeemedOnce_AndUsedOrUnknownCodeShowsItsMessage()
	{
		InputPromoCodeDialog p = PromoScreen();
		int before = SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.attribute_points_5);

		p.Show(null);
		Type(p.m_TextFieldButton, "WELCOME");
		Click(p.m_OkButton);
		Step();
		// WELCOME grants one attribute_points_5 add-in. A second try must not grant another
		// (checked after the loop).
		Assert.Equal(before + 1, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.attribute_points_5));
		Assert.False(p.gameObject.activeSelf);

		foreach (string[] c in new[] { new[] { "WELCOME", "The code has been used." }, new[] { "NOSUCHCODE", "Invalid promo code." } })
		{
			p.Show(null);
			Type(p.m_TextFieldButton, c[0]);
			Click(p.m_OkButton);
			Step();
			Assert.Equal(c[1], p.m_ErrorMessage.m_Caption.text);
		}
		Assert.Equal(before + 1, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.attribute_points_5));
	}

	[Fact]
	public void ReceiptValidation_CountsItsAddIn()
	{
		// The billing method is static, so it is put back in finally even if an assertion fails.
		AddInsOverlay.BillingMethod billing = AppGlobal.mBillingMethod;
		AppGlobal.mBillingMethod = AddInsOverlay.BillingMethod.StoreKit;
		try
		{
			new GameObject("AddIns").AddComponent<AddInsOverlay>();
			StoreKitValidationDialog v = ValidationDialog();
			int before = SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.gold_50k);

			// A pending receipt is recorded first. Successful validation counts its add-in once
			// and leaves no pending receipts.
			AddInsOverlay.SavePendingConsumable("gold_50k", "1000000001");
			StoreKitValidationDialog.Show();
			StoreKitValidationDialog.StartValidation();
			Step();

			Assert.Equal("Validation Complete!", v.m_Caption.text);
			Assert.Equal(before + 1, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.gold_50k));
			Assert.Equal("", AddInsOverlay.PendingReceipts);
		}
		finally
		{
			AppGlobal.mBillingMethod = billing;
		}
	}

	[Fact]
	public void DevicesScreen_ListsRegistersAndRestoresMemberDevices()
	{
		// Another device of the member has uploaded its save data.
		XmlDocument data = new XmlDocument();
		data.Load(m_DataFile);
		XmlElement old = data.CreateElement("Device");
		foreach (string[] a in new[] { new[] { "IDMemberDevice", "1" }, new[] { "IDMember", "1" }, new[] { "DeviceID", "old" }, new[] { "InstallID", "7" },
			new[] { "DeviceModel", "Old Phone" }, new[] { "LastUpdate", "2014-05-01 10:00" },
			new[] { "Data", "<SaveData><Pref Key=\"Profiles\" Value=\"&lt;Profiles&gt;&lt;Profile name=&quot;Ace&quot; /&gt;&lt;/Profiles&gt;\" /></SaveData>" } })
			old.SetAttribute(a[0], a[1]);
		data.DocumentElement["Devices"].AppendChild(old);
		// and another member has a device of his own
		XmlElement ace = (XmlElement)data.DocumentElement["Members"].AppendChild(data.CreateElement("Member"));
		ace.SetAttribute("ID", "2"); ace.SetAttribute("Name", "ace"); ace.SetAttribute("Password", "wing");
		// CloneNode(false) copies the element and its attributes, so the tablet keeps the old
		// phone's InstallID, LastUpdate and Data except for the four attributes replaced.
		XmlElement tablet = (XmlElement)data.DocumentElement["Devices"].AppendChild(old.CloneNode(false));
		tablet.SetAttribute("IDMemberDevice", "2"); tablet.SetAttribute("IDMember", "2"); tablet.SetAttribute("DeviceID", "tab"); tablet.SetAttribute("DeviceModel", "Ace Tablet");
		data.Save(m_DataFile);
		// The server is restarted on the same address so it serves the edited file.
		DataServer.Stop();
		DataServer.Start(m_Prefix, m_DataFile);

		ScreenDeviceData s = DevicesScreen();
		Assert.Equal("This device has not been registered.", s.m_RestoreStatus.text);

		Click(s.m_Button_SignIn);
		LeaderBoardSignIn dialog = DeviceDataSignInDialog.mSelf.GetComponent<LeaderBoardSignIn>();
		Type(dialog.m_GamertagButton, "pilot");
		Type(dialog.m_PasswordButton, "secret");
		Click(dialog.m_OkButton);
		// One Step for the sign-in and one for the device list it loads.
		Step();
		Step();
		Assert.Equal("Sign Out", s.m_Button_SignIn.m_Text.text);
		// Only pilot's device is listed, not ace's tablet.
		Assert.Equal(new[] { "Old Phone" }, Rows().Select(r => r.m_DeviceModel.text).ToArray());

		// This device's save data goes up with the registration.
		PlayerPrefs.SetString("Profiles", "<Profiles><Profile name=\"Bob\"><SaveSlot id=\"1\" /></Profile></Profiles>");
		PlayerPrefs.SetString("SaveSlot_Bob_1", "<SaveSlot Gold=\"5\" />");
		// Registering uploads this device's profiles and save slots, which then appear in the data
		// file.
		Click(s.m_Button_RegisterDevice);
		Step();
		Step();
		Assert.Equal(2, Rows().Length);
		DeviceDataRow thisDevice = Rows().Single(r => r.m_DeviceModel.text == "Stand-in Device (this device)");
		Assert.True(thisDevice.m_Button_Restore.gameObject.activeSelf);
		Assert.Contains("SaveSlot_Bob_1", File.ReadAllText(m_DataFile));

		Click(Rows().First(r => r.m_DeviceModel.text == "Old Phone").m_Button_Restore);
		Click(ConfirmationPrompt.mSelf.m_ButtonYes);
		Step();
		Assert.Equal("The save data has been restored.", s.m_RestoreStatus.text);
		Assert.Equal("<Profiles><Profile name=\"Ace\" /></Profiles>", PlayerPrefs.GetString("Profiles"));

		// signed out the list is empty; the next member sees only his own devices
		Click(s.m_Button_SignIn);
		Assert.Empty(Rows());
		Click(s.m_Button_SignIn);
		Type(dialog.m_GamertagButton, "ace");
		Type(dialog.m_PasswordButton, "wing");
		Click(dialog.m_OkButton);
		Step();
		Step();
		Assert.Equal(new[] { "Ace Tablet" }, Rows().Select(r => r.m_DeviceModel.text).ToArray());
	}

	static DeviceDataRow[] Rows()
	{
		return UnityEngine.Object.FindObjectsOfType<DeviceDataRow>();
	}

	[Fact]
	public void ServerDown_EachScreenShowsItsError()
	{
		// Every screen is built after the server is stopped, so each one's first request fails.
		DataServer.Stop();

		LeaderBoardSignIn s = SignInScreen(null);
		Type(s.m_GamertagButton, "pilot");
		Type(s.m_PasswordButton, "secret");
		Click(s.m_OkButton);
		Step();
		Assert.Equal("An unknown error occurred when attempting to sign in.\nPlease contact support.", s.m_ErrorMessage.m_Caption.text);

		InputPromoCodeDialog p = PromoScreen();
		p.Show(null);
		Type(p.m_TextFieldButton, "WELCOME");
		Click(p.m_OkButton);
		Step();
		Assert.Equal("Failed to contact the server.\nPlease check your connection or try again later.", p.m_ErrorMessage.m_Caption.text);

		StoreKitValidationDialog v = ValidationDialog();
		StoreKitValidationDialog.Show();
		StoreKitValidationDialog.StartValidation();
		Step();
		Assert.Equal("Validation failed\nPlease contact support", v.m_Caption.text);

		ScreenDeviceData d = DevicesScreen();
		Assert.True(d.m_ErrorMessage.activeSelf);
		Assert.Equal("Failed to contact the server.\nPlease check your connection or try again later.", d.m_ErrorMessage.GetComponentInChildren<TextMesh>().text);
	}
}
