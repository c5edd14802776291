/*
 * Scrolls the texture offset of every material on this renderer at a constant rate, keeping one
 * running offset per material, optionally seeded from m_InitialOffsets. OnDestroy destroys the
 * per-object material copies that Renderer.materials creates.
 */
using UnityEngine;

public class ScrollingUVs_Multi : MonoBehaviour {
	public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
	public string textureName = "_MainTex";
	
	
	Vector2[] uvOffsets ;

    public Vector2[] m_InitialOffsets;

	Renderer m_Renderer;
	Material[] m_Materials ;
    void Awake()
    {
		m_Renderer = GetComponent<Renderer>();
		m_Materials = m_Renderer.materials;
		uvOffsets = new Vector2[m_Materials.Length];

        if( m_InitialOffsets != null && m_InitialOffsets.Length > 0 )
        {
            // Extra initial offsets beyond the material count are ignored, and missing ones start
            // at zero.
            for( int i = 0; i < uvOffsets.Length && i < m_InitialOffsets.Length; ++i )
            {
                uvOffsets[i] = m_InitialOffsets[i];
            }
        }
    }
	
	void OnDestroy()
	{
		for( int i = 0; i < m_Materials.Length; ++i )
		{
			Destroy( m_Materials[i] );
		}
	}
	
	// LateUpdate is called once per frame
	void LateUpdate () 
	{
		// Offsets stop advancing while the renderer is disabled.
		if( m_Renderer.enabled )
		{
			for( int i = 0; i < m_Materials.Length; ++i )
			{
				uvOffsets[i] += uvAnimationRate * Time.deltaTime;
				m_Materials[i].SetTextureOffset( textureName, uvOffsets[i] );
			}
		}
	}
}
