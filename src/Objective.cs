/*
 * When a collider enters this trigger, a coroutine holds the player at grabPoint with physics and
 * controls frozen and plays the arm's grab animation. After the wait, it restores control, reports
 * the objective complete and destroys the lights and this object. The player script comes from the
 * player in Start, or from SetPlayerScript.
 */
using UnityEngine;

[System.Serializable]
public class Objective : MonoBehaviour
{
    public Transform grabPoint;
    public GameObject player;
    private PlayerScript playerScript;
    private Animator armAnimator;
    public GameObject arm;
    public GameObject lights;

    public void Start()
    {
        armAnimator = (Animator)arm.GetComponent(typeof(Animator));
        if (player)
            playerScript = (PlayerScript)player.GetComponent(typeof(PlayerScript));
    }
    
    public void SetPlayerScript(GameObject playerGO, Component script)
    {
        player = playerGO;
        playerScript = (PlayerScript)script;
    }

    public void OnTriggerEnter()
    {
        // Each entry starts its own coroutine, so several entries before destruction run the
        // sequence several times.
        StartCoroutine(Service());
    }

    public System.Collections.IEnumerator Service()
    {
        playerScript.DisableExhaustEffect();
        playerScript.inGameControls = false;
        player.rigidbody.velocity = Vector3.zero;
        // While kinematic, physics cannot move the player away from grabPoint.
        player.rigidbody.isKinematic = true;
        player.transform.position = grabPoint.transform.position;
        player.transform.rotation = grabPoint.transform.rotation;
        playerScript.DoSoundService();
        armAnimator.Play("armAnimGrab");
        yield return new WaitForSeconds(2.833f);
        Destroy(lights);
        player.rigidbody.isKinematic = false;
        playerScript.inGameControls = true;
        playerScript.CompleteObjective();
        Destroy(gameObject);
    }
}
