/*
 * Shows a six-block difficulty picker that is used both to create a new save slot and to change
 * the difficulty of an existing one. Awake builds a back row and a front row of blocks at the
 * placeholder, hooks up the buttons and the shared ConfirmationPrompt, and SetMaterials repaints
 * the front row whenever the current or maximum difficulty changes. Show must be called to set the
 * mode and the starting value. For a new slot, Ok reports the choice at once. For an existing slot
 * it asks the prompt first, and the answer either raises OnDifficultySelected or takes the cancel
 * path. The highest selectable difficulty is kept in the profile root attribute "maxDifficulty".
 */
using UnityEngine;
using System;

public class DifficultySelectionBar : MonoBehaviour 
{
	public static DifficultySelectionBar mSelf;
	public Clickable3DObject m_Button_Down;
	public Clickable3DObject m_Button_Up;
	public MeshRenderer m_Placeholder;
	public Clickable3DObject m_Button_Ok;
	public Clickable3DObject m_Button_Back;
	public TextMesh m_Heading;
	public TextMesh m_SubDescription;
	public TextMesh m_Warning;
	public MeshRenderer m_BlockPrefab;
	private MeshRenderer[] m_BGBlocks;
	private MeshRenderer[] m_FGBlocks;
	public Material m_Checked;
	public Material m_Unchecked;
	public Material m_Disabled;
	/// <summary>
	/// Upper limit for the Up button; any block whose index is above it is drawn as disabled. It is
	/// re-read on every Show.
	/// </summary>
	private SaveSlots.Difficulty m_maxDifficulty;
	private SaveSlots.Difficulty m_currentDifficulty;
	private bool m_CreateNew;

	public ConfirmationPrompt m_ConfirmationPromptPrefab;

	public delegate void OnDifficultySelected_EventHandler(object sender, SaveSlots.Difficulty selectedDifficulty, bool createNew);
	public event OnDifficultySelected_EventHandler OnDifficultySelected;

	public delegate void OnDifficultySelectionCancelled_EventHandler(object sender);
	public event OnDifficultySelectionCancelled_EventHandler OnDifficultySelectionCancelled;

	void Awake()
	{
		mSelf = this;

		// Six blocks per row, because SetMaterials matches block index i against the integer value
		// of the difficulty.
		m_BGBlocks = new MeshRenderer[6];
		m_FGBlocks = new MeshRenderer[6];
		// The first block sits at the placeholder's centre on its far z face.
		Vector3 blockPos = new Vector3(m_Placeholder.bounds.center.x, m_Placeholder.bounds.center.y, m_Placeholder.bounds.max.z);
		for( int i=0; i < m_BGBlocks.Length; i++ )
		{
			m_BGBlocks[i] = Instantiate(m_BlockPrefab) as MeshRenderer;
			m_BGBlocks[i].sharedMaterial = m_Unchecked;
			m_BGBlocks[i].transform.localPosition = blockPos;
			m_BGBlocks[i].transform.parent = transform;

			m_FGBlocks[i] = Instantiate(m_BlockPrefab) as MeshRenderer;
			m_FGBlocks[i].sharedMaterial = m_Unchecked;
			// The front block sits 0.1 nearer on z so that it draws over its back block. It stays
			// hidden until SetMaterials decides its state.
			m_FGBlocks[i].transform.localPosition = new Vector3(blockPos.x, blockPos.y, blockPos.z-.1f);
			m_FGBlocks[i].enabled = false;
			m_FGBlocks[i].transform.parent = transform;
			// Each next block moves right by 1.2 times the width of this block, which leaves a 20%
			// gap between blocks.
			blockPos.x += m_BGBlocks[i].GetComponent<Renderer>().bounds.size.x * 1.2f;
		}
		
		if(m_ConfirmationPromptPrefab != null)
		{
			Instantiate(m_ConfirmationPromptPrefab);
		}
		// This dereferences ConfirmationPrompt.mSelf, so a prompt must exist by now, either from
		// the prefab above or from the scene.
		ConfirmationPrompt.mSelf.OnResponse += new ConfirmationPrompt.OnResponse_EventHandler(ConfirmationPrompt_OnResponse);
	
		m_maxDifficulty = GetMaxDifficulty();
		m_Button_Down.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Down_OnMouseUp);
		m_Button_Up.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Up_OnMouseUp);
		m_Button_Ok.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Ok_OnMouseUp);
		m_Button_Back.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Button_Back_OnMouseUp);
		
		// The placeholder only marks where the blocks go, so it is hidden once they are placed.
		m_Placeholder.gameObject.SetActive(false);
		
		SetMaterials();
		
		m_SubDescription.text = "The higher the difficulty, the faster Gold, Experience and Points are earned.\nEnemies are harder to kill and more stars are required to unlock missions.";
		m_Warning.text = "WARNING: Changing the difficulty on an existing save slot will reset your stars\nand unlocked missions but all inventory items and upgrades will remain.\nTHIS PROCESS CANNOT BE UNDONE";
	}

    /// <summary>
    /// Receives the answer to the prompt that Ok raises for an existing slot. On cancel the prompt
    /// is hidden first, because the back handler returns early while the prompt is still active.
    /// </summary>
    private void ConfirmationPrompt_OnResponse(ConfirmationPrompt sender, bool cancelled)
    {
        if (cancelled)
        {
            sender.Hide();
            m_Button_Back_OnMouseUp(null, 0);
        }
        else
        {
            if (OnDifficultySelected != null)
                OnDifficultySelected(this, m_currentDifficulty, m_CreateNew);
            Hide();
        }
    }

    void m_Button_Back_OnMouseUp(object sender, int fingerID)
	{
		// Every button handler ignores clicks while the confirmation prompt is showing.
		if( ConfirmationPrompt.mSelf.gameObject.active == true )
            return;

		if (OnDifficultySelectionCancelled != null)
			OnDifficultySelectionCancelled(this);
		Hide();
	}

	/// <summary>
	/// Falls back to Insane in two cases: when the attribute is missing (passed as the default) or
	/// when it does not parse (the exception is swallowed).
	/// </summary>
	public static SaveSlots.Difficulty GetMaxDifficulty()
	{
		try
		{
			return (SaveSlots.Difficulty)Enum.Parse(typeof(SaveSlots.Difficulty), Profiles.GetRootAttribute("maxDifficulty", SaveSlots.Difficulty.Insane.ToString()));
		}
		catch(Exception)
		{
		}
		return SaveSlots.Difficulty.Insane;
	}

	public static void SetMaxDifficulty(SaveSlots.Difficulty difficulty)
	{
		// The stored maximum only ever rises; a value equal to or below it is ignored.
		if ((int)difficulty > (int)GetMaxDifficulty())
		{
			Profiles.SetRootAttribute("maxDifficulty", difficulty.ToString());
		}
	}

	void m_Button_Ok_OnMouseUp(object sender, int fingerID)
	{
		if( ConfirmationPrompt.mSelf.gameObject.active == true )
            return;

		// A new slot needs no confirmation. An existing slot shows the prompt, and the result
		// arrives in ConfirmationPrompt_OnResponse.
		if (m_CreateNew)
		{
			if (OnDifficultySelected != null)
				OnDifficultySelected(this, m_currentDifficulty, m_CreateNew);
			Hide();
		}
		else
		{
			ConfirmationPrompt.mSelf.Show("Are you sure you want to change the difficulty?\nThis process cannot be undone!", null);
		}
	}
	
	void m_Button_Up_OnMouseUp(object sender, int fingerID)
	{
		if( ConfirmationPrompt.mSelf.gameObject.active == true )
            return;

		//Up
		if ((int)m_currentDifficulty < (int)m_maxDifficulty)
		{
			// Up stops at m_maxDifficulty, and Down below stops at 0, so the value stays within
			// the unlocked range.
			m_currentDifficulty = (SaveSlots.Difficulty)((int)m_currentDifficulty + 1);
		}
		SetMaterials();
	}
	
	void m_Button_Down_OnMouseUp(object sender, int fingerID)
	{
		if( ConfirmationPrompt.mSelf.gameObject.active == true )
            return;
		
		//Down
		if ((int)m_currentDifficulty > 0)
		{
			m_currentDifficulty = (SaveSlots.Difficulty)((int)m_currentDifficulty - 1);
		}
		SetMaterials();
	}

	public void Show(SaveSlots.Difficulty currentDifficulty, bool createNew)
	{
		// The mode and value are set before SetMaterials runs, so the blocks are correct when the
		// bar becomes visible.
		m_currentDifficulty = currentDifficulty;
		m_maxDifficulty = GetMaxDifficulty();
		m_CreateNew = createNew;
		SetMaterials();
		gameObject.SetActive(true);

		// The reset warning is shown only when changing the difficulty of an existing slot.
		m_Warning.GetComponent<Renderer>().enabled = !m_CreateNew;

		if (createNew)
		{
			m_Heading.text = "Create New Save Slot";
		}
		else
		{
			m_Heading.text = "Change Difficulty";
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Block 0 is always checked. For each later block i: it is disabled if i is above the maximum,
	/// checked if current is at least i, and otherwise hidden so the unchecked back block shows.
	/// Example: max 3, current 1 gives blocks 0 and 1 checked, 2 and 3 unchecked, and 4 and 5
	/// disabled.
	/// </summary>
	public void SetMaterials()
	{
		m_FGBlocks[0].sharedMaterial = m_Checked;
		m_FGBlocks[0].enabled = true;

		for( int i=1; i < m_FGBlocks.Length; i++ )
		{
			if ((int)m_maxDifficulty < i)
			{
				m_FGBlocks[i].sharedMaterial = m_Disabled;
				m_FGBlocks[i].enabled = true;
				continue;
			}

			if ((int)m_currentDifficulty >= i)
			{
				m_FGBlocks[i].sharedMaterial = m_Checked;
				m_FGBlocks[i].enabled = true;
			}
			else
			{
				m_FGBlocks[i].enabled = false;
			}
		}
	}
	
	void Start () 
	{
		// Starts hidden so that nothing shows until Show is called.
		Hide();
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
