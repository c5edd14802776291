/*
 * Builds a ribbon mesh behind a moving object each LateUpdate from sections kept newest first.
 * Expired sections are dropped from the end, and a new one is added at the front once the object
 * moves past minDistance from the newest. Each section yields two vertices: its point, and that
 * point offset by width along its up direction. Uv and color run from start to end by age, and
 * each consecutive pair of sections forms two triangles.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


class TronTrailSection
{
	public Vector3 point;
	public Vector3 upDir;
	public float time;
}

[RequireComponent(typeof(MeshFilter))]
public class TronTrail : MonoBehaviour
{	
	public bool m_AlwaysUp =	false;	
    public float m_Width = 2.0f;
    public float m_Lifetime = 2.0f;
    public Color m_StartColor = Color.white;
    public Color m_EndColor = new Color(1, 1, 1, 0);
	
	public float minDistance = 0.1f;

   	List<TronTrailSection> sections =	new List<TronTrailSection>();


    void Start()
    {

    }

    void Update()
    {
    }

    void LateUpdate()
    {
        Vector3 position = transform.position;
		float now = Time.time;
		
		// Removal starts at the oldest end and stops at the first live section, which depends on
		// the newest-first order.
		while (sections.Count > 0 && now > sections[sections.Count - 1].time + m_Lifetime )
		{
			sections.RemoveAt(sections.Count - 1);	
		}
		
        // Squared lengths avoid a square root; with minDistance 0.1, a move must exceed a squared
        // length of 0.01.
        if (sections.Count == 0 || (sections[0].point - position).sqrMagnitude > minDistance*minDistance )
        {
			TronTrailSection section = new TronTrailSection();
			section.point			=	position;
			
			if(m_AlwaysUp)
			{
				section.upDir		=	Vector3.up;
			}
			else
			{
				section.upDir		=	transform.TransformDirection(Vector3.up);
			}
			
			
			section.time			=	now;         
			
			sections.Insert(0, section);
			
			
        }

        Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		
		if (sections.Count < 2)
        	return;

        Vector3[] vertices = new Vector3[sections.Count * 2];
        Color[] colors = new Color[sections.Count * 2];
        Vector2[] uv = new Vector2[sections.Count * 2];
        
        TronTrailSection lastSection = sections[0];
        TronTrailSection currentSection = sections[0];
		
        // Section points are stored in world space and converted here, so the trail stays where it
        // was laid as the object moves.
        Matrix4x4 localSpaceTransform = transform.worldToLocalMatrix;
		
        for (int i = 0; i < sections.Count; i++)
        {
            lastSection = currentSection;
            currentSection = sections[i];

            float time = 0;
            // The newest section is pinned to time 0, so the front of the trail always gets the
            // start color.
            if (i != 0)
				time = Mathf.Clamp01((Time.time - currentSection.time) / m_Lifetime);
	
			Vector3 upDir = currentSection.upDir;
			
            vertices[i * 2] = localSpaceTransform.MultiplyPoint(currentSection.point);
            vertices[i * 2 + 1] = localSpaceTransform.MultiplyPoint(currentSection.point + upDir * m_Width);
            
            uv[i * 2] = new Vector2(time, 0);
			uv[i * 2 + 1] = new Vector2(time, 1);
			
			
            Color color = Color.Lerp(m_StartColor, m_EndColor, time);
            colors[i * 2] = color;
            colors[i * 2 + 1] = color;
        }
        
        
        
        // Example: 3 sections give 6 vertices and 2 quads, which is 12 indices; quad i uses
        // vertices 2i to 2i+3.
        int[] triangles = new int[(sections.Count - 1) * 2 * 3];
        for (int i = 0; i < triangles.Length / 6; i++)
        {
            triangles[i * 6] = i * 2;
            triangles[i * 6 + 1] = i * 2 + 1;
            triangles[i * 6 + 2] = i * 2 + 2;

            triangles[i * 6 + 3] = i * 2 + 2;
            triangles[i * 6 + 4] = i * 2 + 1;
            triangles[i * 6 + 5] = i * 2 + 3;
        }

        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.uv = uv;
        mesh.triangles = triangles;
    }
}
