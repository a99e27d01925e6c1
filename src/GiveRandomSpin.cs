/*
 * When the object starts, each direct child, with chance spinProbability, gets a random angular
 * velocity within plus or minus spinMax on each axis.
 */
using UnityEngine;

[System.Serializable]
public class GiveRandomSpin : MonoBehaviour
{
    public Vector3 spinMax;
    public float spinProbability;

    public void Start()
    {
        foreach (Transform child in transform)
        {
            if (Random.value < spinProbability)
            {
                // Each child picked here needs a Rigidbody.
                child.rigidbody.angularVelocity = new Vector3(
                    Random.Range(-spinMax.x, spinMax.x),
                    Random.Range(-spinMax.y, spinMax.y),
                    Random.Range(-spinMax.z, spinMax.z)
                );
            }
        }
    }
}
