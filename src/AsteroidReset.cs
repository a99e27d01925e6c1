/*
 * Moves whatever enters this trigger back along world z by resetDistance, keeping its x and y.
 */
using UnityEngine;

[System.Serializable]
public class AsteroidReset : MonoBehaviour
{
    public float resetDistance = 50000;
    
    public void OnTriggerEnter(Collider other)
    {
        Vector3 position = other.transform.position;
        position.z -= resetDistance;
        other.transform.position = position;
    }
}
