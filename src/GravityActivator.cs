/*
 * On start, launches the parent's rigidbody forward at startSpeed, and enables the linked gravity
 * behaviour only while a collider is inside this trigger.
 */
using UnityEngine;

[System.Serializable]
public class GravityActivator : MonoBehaviour
{
    public float startSpeed;
    /// <summary>
    /// Must be a Behaviour, because it is cast to one.
    /// </summary>
    public Component gravityForceScript;
    
    public void Start()
    {
        transform.parent.rigidbody.velocity = Vector3.forward * startSpeed;
    }

    public void OnTriggerEnter(Collider other)
    {
        ((Behaviour)gravityForceScript).enabled = true;
    }

    public void OnTriggerExit(Collider other)
    {
        ((Behaviour)gravityForceScript).enabled = false;
    }
}
