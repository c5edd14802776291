/*
 * Defines a component whose Start and Update callbacks have empty bodies.
 */
using UnityEngine;

public class ScreenCredits : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
