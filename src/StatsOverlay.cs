/*
 * Shows the player's level, experience progress and unspent attribute points as 3D text, and
 * refreshes the attribute rows found among its children. Start stores the static instance and
 * collects those rows, so Initialize and UpdateAllItemMaterials must not run before Start.
 * Clicking the reset object opens the menu captioned "ADD-INS".
 */
using UnityEngine;

public class StatsOverlay : MonoBehaviour {
	public TextMesh m_Level;
	public TextMesh m_ExperienceCurrent;
	public TextMesh m_AttributePoints;
	public Clickable3DObject m_ResetPoints = null;

	AttributeLine[] m_AttributeLines = null;

	void Awake(){
		m_ResetPoints.OnMouseUp += m_ResetPoints_OnMouseUp;
	}

	void m_ResetPoints_OnMouseUp (object sender, int fingerID)
	{
		InventoryHUD_BG.mSelf.ToggleMenuForCaption("ADD-INS");
	}

	AttributeLineBlockRow[] m_AttributeLineBlockRows;

	public static StatsOverlay mSelf = null;

	void Start () {
		mSelf = this;

		m_AttributeLineBlockRows = GetComponentsInChildren<AttributeLineBlockRow>();

	}

	public void Initialize(){
		m_Level.text = LevelManager.mPlayerInfo.m_Level.ToString();

		SetExperienceValues();

		for (int i = 0; i < m_AttributeLineBlockRows.Length; i++) {
			m_AttributeLineBlockRows[i].Initialize();
		}

		UpdateAllItemMaterials();
	}

	void SetExperienceValues(){
		// The "n0" format adds group separators and drops decimals, so 12345 shows as "12,345"
		// under an English culture.
		m_ExperienceCurrent.text = LevelManager.mPlayerInfo.m_ExperienceTotalCurrent.ToString("n0") +
			"/" + LevelManager.mPlayerInfo.TotalExperinceToNextLevel.ToString("n0");
	}

	public void UpdateAllItemMaterials(){
		for (int i = 0; i < m_AttributeLineBlockRows.Length; i++) {
			m_AttributeLineBlockRows[i].UpdateItemMaterials();
		}

		// The points text is refreshed after the rows, so each refresh from outside also updates
		// the unspent count.
		m_AttributePoints.text = LevelManager.mPlayerInfo.m_AttributePoints.ToString();
	}



	void Update () {
	}
}
