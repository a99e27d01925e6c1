/*
 * Every frame, pulls the player toward this object with an impulse that falls off with the square
 * of the distance.
 */
using UnityEngine;

[System.Serializable]
public class GravityForce : MonoBehaviour
{
    public GameObject player;
    public float gravitationalForce = 5;

    private float gravMulti = 0.75f;
    private Vector3 distanceVector;
    
    public void Update()
    {
        distanceVector = transform.position - player.transform.position;
        // Example: a force of 5 at distance 10 gives 5 / 100 * 0.75 = 0.0375.
        player.rigidbody.AddForce(distanceVector.normalized * (gravitationalForce / distanceVector.sqrMagnitude) * gravMulti, ForceMode.Impulse);
    }
}
