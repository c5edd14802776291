/*
 * One star row in the details box: SetText stores text, and ApplyText types it out while the stars
 * are hidden. When typing finishes, the stars are shown and OnRowComplete fires so the box can
 * start the next row.
 */
using UnityEngine;

public class MissionMapStarRow : MonoBehaviour {
	/// <summary>
	/// Length is the number of row types and serves as the loop bound elsewhere.
	/// </summary>
	public enum RowType { Health, Time, Kills, Length };
	
	public RowType m_RowType;
	public MeshRenderer[] m_Stars;
	public Material m_BlankStarMaterial;
	public Material m_FilledStarMaterial;
	public delegate void OnRowComplete_EventHandler(MissionMapStarRow sender);
	public event OnRowComplete_EventHandler OnRowComplete;
	
	TypingText m_TypingText;
	MeshRenderer[] m_MeshRenderers;
	
	string m_Text = string.Empty;
	int m_StarCount = 0;
	
	public int StarCount {
		get { return m_StarCount; }
	}
	
	public TypingText TypingText {
		get { return m_TypingText; }
	}
	
	void Awake () {
		m_TypingText = GetComponentInChildren<TypingText>();
		m_MeshRenderers = GetComponentsInChildren<MeshRenderer>();
		m_TypingText.OnTypingComplete += new TypingText.OnTypingComplete_EventHandler(m_TypingText_OnTypingComplete);
	}

	/// <summary>
	/// Re-enables every star once the text finishes, then notifies listeners.
	/// </summary>
	void m_TypingText_OnTypingComplete (TypingText sender) {
		for(int i=0; i < m_Stars.Length; i++) {
			m_Stars[i].enabled = true;
		}

		if(OnRowComplete != null) {
			OnRowComplete(this);
		}
	}
	
	public void SetText(string text) {
		m_Text = text;
	}
	
	public void ApplyText() {
		ApplyText(m_Text);
	}
	
	public void ApplyText(string text) {
		// Rows that do not apply to the mission type raise OnRowComplete at once without typing,
		// so the chain moves past them. For example, in a Sequence mission only Health types,
		// while Time and Kills complete immediately.
		switch( MissionAnchor.mMissionAnchors[(int)MissionMap.mSelectedMission].m_MissionType ) {
		case MissionSpawnManager.MissionType.BossBattle:
			if(m_RowType == MissionMapStarRow.RowType.Kills) {
				if(OnRowComplete != null) {
					OnRowComplete(this);
				}

				return;
			}
			break;
		case MissionSpawnManager.MissionType.Sequence:
			if(m_RowType != MissionMapStarRow.RowType.Health) {
				if(OnRowComplete != null) {
					OnRowComplete(this);
				}

				return;
			}
			break;
		}
		
		m_Text = text;
		
		// The text renderer is re-enabled because Toggle(false) may have turned it off, and the
		// stars stay hidden until typing completes.
		m_TypingText.GetComponent<MeshRenderer>().enabled = true;
		m_TypingText.SetText(m_Text);

		for(int i=0; i < m_Stars.Length; i++) {
			m_Stars[i].enabled = false;
		}
	}
	
	public void SetStarCount(int count) {
		m_StarCount = count;
		for(int i=0; i < m_Stars.Length; i++) {
			m_Stars[i].sharedMaterial = (i < m_StarCount ? m_FilledStarMaterial : m_BlankStarMaterial);
		}
		
	}
	
	public void Initialize() {
		SetText(string.Empty);
		SetStarCount(0);
	}

	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Affects every child renderer, including the stars and the text.
	/// </summary>
	public void Toggle(bool show) {
		for(int i=0; i < m_MeshRenderers.Length; i++) {
			m_MeshRenderers[i].enabled = show;
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
}
