using UnityEngine;

/// <summary>
/// One registered device on the devices screen: its model and last update, and a Restore button
/// when the server holds save data for it. Restore asks ConfirmationPrompt, whose Args carry the
/// boxed member device ID that ScreenDeviceData hands to WebInterface.StartRestoreDevice.
/// </summary>
public class DeviceDataRow : MonoBehaviour {

	public TextMesh m_DeviceModel;
	public TextMesh m_LastUpdate;
	public Clickable3DObject m_Button_Restore;

	private int m_MemberDeviceID;

	void Awake()
	{
		m_Button_Restore.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Restore_OnMouseUp);
	}

	void m_Button_Restore_OnMouseUp(object sender, int fingerID)
	{
		if (ConfirmationPrompt.mSelf.gameObject.activeSelf)
			return;

		ConfirmationPrompt.mSelf.Show("Replace the save data on this device with the\nsave data of the " + m_DeviceModel.text + "?", m_MemberDeviceID);
	}

	public void Show(int memberDeviceID, string deviceModel, string lastUpdate, string deviceID, bool hasData, int installID)
	{
		m_MemberDeviceID = memberDeviceID;

		m_DeviceModel.text = deviceModel;
		// This device is marked, as it is the one whose data a restore would replace.
		if (deviceID == SystemInfo.deviceUniqueIdentifier && installID == AppGlobal.InstallID)
		{
			m_DeviceModel.text += " (this device)";
		}

		m_LastUpdate.text = lastUpdate;
		m_Button_Restore.gameObject.SetActive(hasData);
	}
}
