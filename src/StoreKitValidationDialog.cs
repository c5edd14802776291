/*
 * Shows a purchase-validation message with animated periods, then applies the server's validation
 * result. Show resets the state and schedules ForceFailed for 30 seconds later.
 * HandleValdationResponse cancels that timer, checks the response's serial, grants each purchase
 * and hides the dialog 1.5 seconds later. The static mSelf is set in Awake and cleared in
 * OnDestroy, so static calls skip all dialog updates while no instance exists.
 */
using System;
using UnityEngine;

public class StoreKitValidationDialog : MonoBehaviour {

	public static StoreKitValidationDialog mSelf = null;

	public TextMesh m_Caption = null;

	string m_BaseMessage = "Validating Purchase...\nPlease Wait";
	int m_Periods = 0;
	float m_LastPeriod = 0;
	bool m_FailedCalled = false;
	bool m_ValidationEnded = false;

	void Awake(){
		mSelf = this;
	}
	
	void Start () {
	}
	
	void Update () {
		// Every half second the period count steps 0, 1, 2, 3 and back to 0; the animation stops
		// once a response arrives or the timeout fires.
		if(!m_ValidationEnded && !m_FailedCalled && m_LastPeriod + 0.5f < Time.time){
			if(m_Periods < 3){
				m_Periods++;
			}else{
				m_Periods = 0;
			}
			
			m_LastPeriod = Time.time;
			
			mSelf.m_Caption.text = m_BaseMessage;
			for(int i = 0; i < m_Periods; i++){
				mSelf.m_Caption.text += ".";
			}
		}
	}

	void OnDestroy(){
		mSelf = null;
	}

	public static void Show(){
		if(mSelf != null){
			mSelf.gameObject.SetActive(true);
			mSelf.m_Caption.text = mSelf.m_BaseMessage;
			mSelf.m_Periods = 0;
			mSelf.m_LastPeriod = Time.time;
			mSelf.m_FailedCalled = false;
			mSelf.m_ValidationEnded = false;
			mSelf.m_Caption.GetComponent<Renderer>().material.color = Color.white;
			// If no response cancels this call within 30 seconds, the failure text is shown and
			// the dialog hides.
			mSelf.Invoke("ForceFailed", 30);
		}
	}

	public static void StartValidation()
	{
		WebInterface.mSelf.StartValidateReceipts();
	}
	
	public void Hide(){
		gameObject.SetActive(false);
	}

	void ShowFailed(){
		if(gameObject.active){
			m_Caption.text = "Validation failed\nPlease contact support";
			m_Caption.GetComponent<Renderer>().material.color = Color.red;
		}
	}

	void ForceFailed(){
		SharedCode.AddIns.LogEvent("StoreKitValidationDialog", "ForceFailed");

		m_FailedCalled = true;
		ShowFailed();
		Invoke("Hide", 1.5f);
	}

	public static void HandleValdationResponse(string response){
		SharedCode.AddIns.LogEvent("StoreKitValidationDialog", "HandleValdationResponse = " + response);

		try{
			
			
			if(mSelf != null) {
				mSelf.CancelInvoke("ForceFailed");
				
				mSelf.m_ValidationEnded = true;
			}
			
			if(string.IsNullOrEmpty(response) || response == "failed") {
				if(mSelf != null) mSelf.ShowFailed();
			}else{
				// A response such as "a|1|x|!|S" yields ["a|1|x", "S"]; the last entry must equal
				// CreateSerial of everything before the final separator, and fewer than two
				// entries counts as failure.
				string[] sources = response.Split(new string[]{"|!|"}, StringSplitOptions.RemoveEmptyEntries);
				if(sources.Length > 1 && sources[sources.Length - 1] == SharedCode.CreateSerial(response.Substring(0, response.LastIndexOf("|!|")))){
					
					for(int i = 0; i < sources.Length - 1; i++){
						// Each record splits into an id, an integer and a third field; the
						// StoreKit branch needs all three, while the default branch accepts two.
						string[] fields = sources[i].Split(new char[]{'|'});
						
						switch (AppGlobal.mBillingMethod){

						case AddInsOverlay.BillingMethod.StoreKit:{
							AddInsTileWindow.HandlePurchase(fields[0], SharedCode.ParseInt(fields[1]), fields[2]);
							
							// StoreKit purchases are also saved as pending consumables, which
							// HandleUnfullfilledConsumables passes on for validation below.
							AddInsOverlay.SavePendingConsumable(fields[0], fields[2]);
							
						}break;
							
						default:{
							AddInsTileWindow.HandlePurchase(fields[0], SharedCode.ParseInt(fields[1]), fields.Length > 2 ? fields[2] : string.Empty);
						}break;
						}
						
						
					}
					
					if(mSelf != null){
						mSelf.m_Caption.text = "Validation Complete!";
					}
				}else{
					if(mSelf != null) mSelf.ShowFailed();
				}
				
			}

			HandleUnfullfilledConsumables();
		}catch(Exception ex){
			WebInterface.StartUploadError(ex);
		}

		// Hiding is scheduled whatever the outcome, including after an exception.
		if(mSelf != null) mSelf.Invoke("Hide", 1.5f);
	}

	public static void HandleUnfullfilledConsumables()
	{
		try{
			SharedCode.AddIns.LogEvent("HandleUnfullfilledConsumables", "started");
			switch(AppGlobal.mBillingMethod){
				case AddInsOverlay.BillingMethod.StoreKit: {
					AddInsOverlay.mSelf.ValidatePendingConsumables();
				}break;
			}
		}catch(Exception ex){
			SharedCode.AddIns.LogEvent("HandleUnfullfilledConsumables", "ex=" + ex.Message);
		}
	}
}
