/*
 * A scene component whose Start method does no work.
 */
using UnityEngine;

public class STARSatelliteVisuals : MonoBehaviour
{
    void Start()
    {        
    }
}
