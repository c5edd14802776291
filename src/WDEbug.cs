/*
 * Creates 54 copies of a weapon mod window item prefab when the scene starts and keeps them in an
 * array.
 */
using UnityEngine;
using static SharedCode;



public class WDEbug : MonoBehaviour {

    WeaponModWindowItem[] m_Items;

    public WeaponModWindowItem m_ItemPrefab;
    
    void Start () {
        CreateControls();
	}
	
	void Update () {
	
	}

    void CreateControls()
    {
        m_Items = new WeaponModWindowItem[54];
        for (int i = 0; i < m_Items.Length; i++)
        {
            m_Items[i] = Instantiate(m_ItemPrefab) as WeaponModWindowItem;
        }
    }
}
