/*
 * Unloads the main texture of the target renderer's material from memory as soon as the component
 * wakes.
 */
using UnityEngine;
using static SharedCode;

public class UnloadAssetTest : MonoBehaviour
{
    public MeshRenderer m_target;

    void Awake()
    {
        Resources.UnloadAsset(m_target.material.mainTexture);
    }

    void Start()
    {
        
    }

    void Update()
    {
    }
}
