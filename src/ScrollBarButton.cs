/*
 * Caches its own Transform on Awake so ScrollBar can move the thumb.
 */
using UnityEngine;


public class ScrollBarButton : MonoBehaviour
{
    [HideInInspector]
    public Transform m_Transform;

    void Awake()
    {
        m_Transform = transform;
    }
}
