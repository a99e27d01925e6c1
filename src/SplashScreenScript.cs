/// <summary>
/// Moves the splash object forward along the player's facing at 10 units per second with the camera
/// rig following, plays the flame's boost animation, and on left click locks and hides the cursor
/// and loads scene index 1.
/// </summary>
[System.Serializable]
public class SplashScreenScript : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject flame;
	public UnityEngine.Transform camStruct;
	public UnityEngine.Transform player;
	public virtual void Start() => ((UnityEngine.Animator) flame.GetComponent(typeof(UnityEngine.Animator))).CrossFade("flameBoost", 0.01f);
	public virtual void Update() {
		transform.Translate(transform.InverseTransformDirection(player.forward) * 10 * UnityEngine.Time.deltaTime);
		camStruct.position = transform.position;
		if (UnityEngine.Input.GetMouseButtonDown(0)) {
			UnityEngine.Screen.lockCursor = true;
			UnityEngine.Screen.showCursor = false;
			UnityEngine.Application.LoadLevel(1);
		}
	}
}
