using UnityEngine;

/// <summary>
/// Check box of the equip screen choosing the weapon set the ship flies with; one box per set,
/// only the current set's box is ticked.
/// </summary>
[RequireComponent(typeof(Clickable3DObject))]
public class CheckBox : MonoBehaviour
{
	/// <summary>
	/// Every box, indexed by its weapon set.
	/// </summary>
	public static CheckBox[] mCheckBoxs = new CheckBox[(int)WeaponModWindow.WeaponSet.Length];

	// weapon set this box selects
	public WeaponModWindow.WeaponSet m_WeaponSet;

	// materials for the unchecked and checked states
	public Material m_MaterialUnchecked;
	public Material m_MaterialChecked;

	[HideInInspector]
	public bool m_Checked;

	private Clickable3DObject m_Clickable3DObject;

	void Awake()
	{
		mCheckBoxs[(int)m_WeaponSet] = this;

		m_Clickable3DObject = GetComponent<Clickable3DObject>();
		m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Clickable3DObject_OnMouseUp);
	}

	/// <summary>
	/// Makes this box's weapon set the current one and ticks only this box.
	/// </summary>
	void m_Clickable3DObject_OnMouseUp(object sender, int fingerID)
	{
		LevelManager.mPlayerInfo.m_CurrentWeaponSet = m_WeaponSet;

		for (int i = 0; i < mCheckBoxs.Length; i++)
			mCheckBoxs[i].SetChecked(mCheckBoxs[i] == this);
	}

	/// <summary>
	/// Sets the check state and shows the matching material.
	/// </summary>
	public void SetChecked(bool bChecked)
	{
		m_Checked = bChecked;
		GetComponent<Renderer>().sharedMaterial = m_Checked ? m_MaterialChecked : m_MaterialUnchecked;
	}
}
