/*
 * One node on the mission map. Each anchor registers by mission index in a shared array, works out
 * the stars that unlock its mission, and shows locked, in-progress or completed icons and title.
 * Selection follows whichever anchor's foreground is under the screen point of the world origin,
 * driving the map's start button and details box. A tap selects an anchor and asks the map to
 * auto-center on it, and LateUpdate keeps a two-point line to the next visible anchor up to date.
 */
using UnityEngine;

public class MissionAnchor : MonoBehaviour {
	/// <summary>
	/// Indexed by the mission enum value; anchors find their successor at index plus one.
	/// </summary>
	public static MissionAnchor[] mMissionAnchors = new MissionAnchor[49];
	public TextMesh m_Title;
	public MissionMap.Missions m_Mission;
	/// <summary>
	/// Computed on first read, with -1 meaning not computed yet; Start also computes it.
	/// </summary>
	public int StarsRequired{
		get { if( m_starRequirement ==-1 ) {
				InitStarRequirement();
			}
			 return m_starRequirement;}
	}
	public bool Visible {
		get{
			 // && binds tighter than ||, so TheEnd shows once m_HighestMissionCompleted reaches
			 // 29, and any mission shows when its index is at most one past it; with 4 completed,
			 // indices 0 to 5 are visible.
			 return m_Mission==MissionMap.Missions.TheEnd && LevelManager.mPlayerInfo.m_HighestMissionCompleted>=29 || (int)m_Mission <= LevelManager.mPlayerInfo.m_HighestMissionCompleted+1;}
	}
	/// <summary>
	/// Maximum stars per mission type, used by InitCaptions to decide completion; equal to the
	/// default column of GetStarRequirementforType, and 0 for other types.
	/// </summary>
	public int GetMaxStarRequirementforType(MissionSpawnManager.MissionType type){
		int retVal = 0;
		switch( type ) {
			case MissionSpawnManager.MissionType.BossBattle:{
				retVal = 6;
				break;}
			case MissionSpawnManager.MissionType.Sequence:{
				retVal = 3;
				break;
			}
			case MissionSpawnManager.MissionType.HenchmenBattle:{
				retVal = 9;
				break;
			}
		}
		return retVal;
	}
	/// <summary>
	/// Stars each mission of a type adds to unlock totals, by current difficulty: Easy gives boss
	/// 2, sequence 1, henchmen 3; Normal 3, 2, 6; any other difficulty 6, 3, 9.
	/// </summary>
	public static int GetStarRequirementforType(MissionSpawnManager.MissionType type){
		int retVal = 0;
		switch(SaveSlots.mCurrentDifficulty){
			case SaveSlots.Difficulty.Easy:{
				switch( type ) {
				case MissionSpawnManager.MissionType.BossBattle:{
					retVal = 2;
					break;
				}
				case MissionSpawnManager.MissionType.Sequence:{
					retVal = 1;
					break;
				}
				case MissionSpawnManager.MissionType.HenchmenBattle:{
					retVal = 3;
					break;
				}
				}
				break;
			}
			case SaveSlots.Difficulty.Normal:{
				switch( type ) {
				case MissionSpawnManager.MissionType.BossBattle:{
					retVal = 3;
					break;
				}
				case MissionSpawnManager.MissionType.Sequence:{
					retVal = 2;
					break;
				}
				case MissionSpawnManager.MissionType.HenchmenBattle:{
					retVal = 6;
					break;
				}
				}
				break;
			}
			default:{
				switch( type ) {
				case MissionSpawnManager.MissionType.BossBattle:{
					retVal = 6;
					break;
					}
				case MissionSpawnManager.MissionType.Sequence:{
					retVal = 3;
					break;
					}
				case MissionSpawnManager.MissionType.HenchmenBattle:{
					retVal = 9;
					break;
					}
				}
				break;
			}
		}
		return retVal;
	}
	void InitStarRequirement(){
		if( m_Mission == MissionMap.Missions.TheEnd ) {
			m_starRequirement = GetTotalStarsToUnlockMission(MissionMap.Missions.Mission30);
		} else {
			m_starRequirement = GetTotalStarsToUnlockMission(m_Mission);
		}
	}
	/// <summary>
	/// Sums the requirement of every mission before this one, since i runs from 1 to the index and
	/// looks up mission i-1, and it skips the step where i is 48; on Easy, if missions 0 to 2 are
	/// Sequence, Sequence, BossBattle, index 3 needs 1+1+2 = 4 stars.
	/// </summary>
	public static int GetTotalStarsToUnlockMission(MissionMap.Missions mission){
		int totalStars = 0;
		for( int i = 1; i <= (int)mission; i++ ) {
			if( i != 48 ) {
				totalStars += GetStarRequirementforType(MissionSpawnManager.GetMissionType((MissionMap.Missions)(i-1)));
			}
		}
		return totalStars;
	}
	[HideInInspector]
	public int m_starRequirement = -1;
	Clickable3DObject m_Clickable3DObject;
	Transform m_LocalTransform;
	public Transform m_EndPoint;
	public Vector3 m_StartPointOffset;
	public Vector3 m_ElbowOffset;
	public AnchorCorner m_AnchorCorner;
	public Transform m_Foreground;
	public MeshRenderer m_ForegroundOverlay;
	public MeshRenderer m_IncompleteIcon;
	public MeshRenderer m_LockedIcon;
	public MeshRenderer m_CompletedIcon;
	public Material m_RedText;
	bool m_Selected;
	/// <summary>
	/// Each Awake takes this value as its m_Identity and bumps it, giving anchors distinct numbers
	/// for the tap handler.
	/// </summary>
	static int mLastIdentity;
	int m_Identity;
	[HideInInspector]
	public bool m_Completed;
	[HideInInspector]
	public MissionSpawnManager.MissionType m_MissionType;
	[HideInInspector]
	public int m_StarsUnlockedThisMission;
	[HideInInspector]
	public Vector3[] m_linePoints;
	[HideInInspector]
	public bool m_HasLines;	
	
	int m_PointsIndex = -1;
	public bool Locked {
		get{
			if(m_Mission == MissionMap.Missions.TheEnd) {
				// TheEnd is locked against the Mission30 total, the requirement it shows; debug
				// mode does not unlock it.
				return GetTotalStarsToUnlockMission(MissionMap.Missions.Mission30) > MissionMap.mSelf.m_CurrentStarCount;
			}
			else
			return !MissionMap.mDebugMode && this.StarsRequired > MissionMap.mSelf.m_CurrentStarCount;
		}
	}
	public bool Completed
	{
		get {return m_Completed;}
	}
	//true if this anchor is selected, false otherwise
	public bool Selected{
		get{
			return m_Selected;
		}
		set{
			// An anchor that is not visible is never selected and leaves the start button and
			// details box untouched.
			if(Visible) {
			if( value ) {
				//enable the start button
				MissionMap.mSelf.m_ButtonStart.enabled = !MissionMap.mSelf.AutoCentering;
				if( m_Mission == MissionMap.Missions.TheEnd) {
					MissionMap.mSelf.m_ButtonStart.m_Text.text = "The End";
				} else {
					MissionMap.mSelf.m_ButtonStart.m_Text.text = "Start Mission";
				}
			}else if(m_Selected){
				//this anchor has been deselected
				MissionMap.mSelf.m_ButtonStart.enabled = false;
			}
		
			//do the bottom bar
			if( MissionMapDetailsBox.mSelf != null ) {
				// Collapsing happens only for an anchor that was selected, so deselecting every
				// other anchor in the tap loop does not close the box.
				if( value ) {
					if( !MissionMap.mSelf.AutoCentering ) {
					MissionMapDetailsBox.mSelf.Expand();
					}
				}else if( m_Selected ) {
					MissionMapDetailsBox.mSelf.Collapse();
				}
			}
		
			m_Selected = value;
			
			m_ForegroundOverlay.enabled = m_Selected;
			}else{
				m_Selected = false;
			}
		}
	}
	void Awake(){
		m_LocalTransform = transform;
		m_Clickable3DObject = GetComponentInChildren<Clickable3DObject>();
		
		m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Clickable3DObject_OnMouseUp);
		m_Clickable3DObject.m_PressClip = MusicController.EffectClip.MissionAnchorPress;
		
		m_EndPoint.GetComponent<Renderer>().enabled = false;
		mMissionAnchors[(int)m_Mission] = this;
		m_Identity = mLastIdentity;
		mLastIdentity++;
		// Cached here for InitCaptions' maximum-star lookup.
		m_MissionType = MissionSpawnManager.GetMissionType(m_Mission);
	}
	void Start(){
		InitStarRequirement();
		
		Selected = false;
		
		if( !Visible ) {
			this.gameObject.SetActive(false);
		}
	}
	
	public void InitCaptions(){
		// Checks run in order: locked shows the red requirement, TheEnd hides all icons and shows
		// its name, completed hides the title, otherwise progress shows, e.g. "2 / 6" for a boss
		// battle with two stars.
		m_Completed = m_StarsUnlockedThisMission>=this.GetMaxStarRequirementforType(m_MissionType);
		m_LockedIcon.GetComponent<Renderer>().enabled = Locked;
		m_IncompleteIcon.GetComponent<Renderer>().enabled = !m_Completed && !Locked;
		m_CompletedIcon.GetComponent<Renderer>().enabled = m_Completed;
			
		if(Locked){
			m_Title.text = this.StarsRequired+string.Empty; 
			m_Title.GetComponent<Renderer>().sharedMaterial = m_RedText;
			return;
		}else if( m_Mission == MissionMap.Missions.TheEnd ) {
			m_LockedIcon.GetComponent<Renderer>().enabled = false;
			m_IncompleteIcon.GetComponent<Renderer>().enabled = false;
			m_CompletedIcon.GetComponent<Renderer>().enabled = false;
			
			m_Title.GetComponent<Renderer>().enabled = true;
			
			m_Title.text = "The End";
			
			Vector3 localPos = m_Title.transform.localPosition;
			localPos.z = 0;
			m_Title.transform.localPosition = localPos;
			return;
		}else if(m_Completed){
			m_Title.GetComponent<Renderer>().enabled = false;
			return;
		}
		
		m_Title.text = m_StarsUnlockedThisMission.ToString()+" / "+this.GetMaxStarRequirementforType(m_MissionType);
	}
	
	

	
	public bool CreateLinePoints(){
		// A line is made only when the next anchor is visible; TheEnd has no successor.
		if((int)m_Mission < (int)MissionMap.Missions.TheEnd && MissionAnchor.mMissionAnchors[(int)m_Mission+1].Visible){
			m_linePoints = new Vector3[2];
			m_linePoints[0] = m_LocalTransform.position;
			m_linePoints[1] = MissionAnchor.mMissionAnchors[(int)m_Mission+1].m_LocalTransform.position;
			// The same y and z offsets are reapplied by SetLinePositions each LateUpdate.
			m_linePoints[1].y += 0.01f;
			
			m_linePoints[0].z++;
			m_linePoints[1].z++;
			
			m_HasLines = true;
			return true;
		}
		return false;
	}
	public void SetLinePositions(){
		if(m_HasLines ){
			m_linePoints[0] = m_LocalTransform.position;
			m_linePoints[1] = MissionAnchor.mMissionAnchors[(int)m_Mission+1].m_LocalTransform.position;
			m_linePoints[1].y += 0.01f;

			m_linePoints[0].z++;
			m_linePoints[1].z++;

		}
	}

	void m_Clickable3DObject_OnMouseUp (object sender, int fingerID){
		// Clicks are ignored while the help dialog is open, or while the map ignores its input.
		if( !HelpDialog.mSelf.gameObject.activeInHierarchy && !MissionMap.mSelf.IgnoringInput ) {
			// Only the anchor whose identity matches the tapped one becomes selected; the map
			// auto-centers on it.
			for(int i = 0; i < MissionAnchor.mMissionAnchors.Length; i++){
				MissionAnchor.mMissionAnchors[i].Selected = MissionAnchor.mMissionAnchors[i].m_Identity == m_Identity;
				
				if( MissionAnchor.mMissionAnchors[i].Selected ) {
					MissionMap.mSelf.StartAutoCenterForMission( MissionAnchor.mMissionAnchors[i].m_Mission );
				}
			}
		}
	
	}
	
	void Update() {
		if( MissionMap.mSelf.Initialized ) {
			if( !Visible ) {
				this.gameObject.SetActive(false);
			} else {
				// Passing the world origin selects the anchor whose foreground lies under its
				// screen point.
				Selected = IsScreenPositionInBounds(Vector3.zero);
			}
		}
	}
	
	void LateUpdate()
	{
		SetLinePositions();
	}
	
	public bool IsScreenPositionInBounds(Vector3 worldPosition) {
		
		// Projects the point to the first camera's screen, casts a ray back through it and tests
		// the foreground renderer's world bounds.
		Ray ray = Camera.allCameras[0].ScreenPointToRay( Camera.allCameras[0].WorldToScreenPoint(worldPosition) );
		
		Bounds localBounds = m_Foreground.GetComponent<Renderer>().bounds;
		
		return localBounds.IntersectRay(ray);
	}
	public enum AnchorCorner {TopLeft, TopRight};
}
