/*
 * Draws one or more line beams through a chain of joint transforms. Awake creates the line
 * renderers and optional per-joint particle emitters. Update moves each line's vertices onto the
 * joints every frame and shifts its texture for a flicker, and OnDestroy removes the lines.
 */
using UnityEngine;

public class MultiShockBeam : MonoBehaviour {
	public int m_TotalBeams = 1;
	private LineRenderer[] m_LineRenderers;
	public LineRenderer m_BeamPrefab;
	private Vector3 m_zapNoise = Vector3.zero;
	
	public Transform[] m_Joints;
	public float m_JitterStrength = 0.5f;
	public Vector2 m_Tiling = Vector2.one;
	public Vector3 m_Offset = Vector3.zero;
	
	public ParticleEmitter m_EndPointPrefab;
	private ParticleEmitter[] m_ParticleEmitters;
	
	/// <summary>
	/// Each beam gets one vertex per joint, and reading .material gives each line its own material
	/// instance, which OnDestroy later destroys.
	/// </summary>
	void Awake () {
		m_LineRenderers = new LineRenderer[m_TotalBeams];
		for (int i = 0; i < m_LineRenderers.Length; i++){
			m_LineRenderers[i] = (LineRenderer)Instantiate(m_BeamPrefab);
			m_LineRenderers[i].SetVertexCount(m_Joints.Length);
			m_LineRenderers[i].material.mainTextureScale = m_Tiling;
		}
		
		if (m_EndPointPrefab != null){
			m_ParticleEmitters = new ParticleEmitter[m_Joints.Length];
			for (int i = 0; i < m_ParticleEmitters.Length; i++){
				m_ParticleEmitters[i] = (ParticleEmitter)Instantiate(m_EndPointPrefab);
				m_ParticleEmitters[i].transform.parent = m_Joints[i];
				m_ParticleEmitters[i].transform.localPosition = Vector3.zero;
			}
		}
	}
	void Start () {
	
	}
	void OnDestroy () {
		// The lines and their material copies are made by Awake and go with the beam.
		for (int i = 0; i < m_LineRenderers.Length; i++){
			Destroy(m_LineRenderers[i].material);
			Destroy(m_LineRenderers[i].gameObject);
		}
	}
	/// <summary>
	/// With fewer than two joints nothing is drawn; otherwise the texture x offset is a random
	/// value from 0 to m_JitterStrength each frame.
	/// </summary>
	void Update () {
		if (m_Joints != null && m_Joints.Length > 1){
			m_zapNoise = new Vector3(Random.Range(-1f,1f),0f,Random.Range(-1f, 1f)) * 0.5f;
			for(int j = 0; j < m_LineRenderers.Length; j++){
				for (int i = 0; i < m_Joints.Length; i++){
					m_LineRenderers[j].SetPosition(i, m_Joints[i].position + m_Offset);
				}
				
				Vector2 offset = m_LineRenderers[j].material.mainTextureOffset;
				offset.x = Random.value * m_JitterStrength;
				m_LineRenderers[j].material.mainTextureOffset = offset;
			}
		}
	}
}
