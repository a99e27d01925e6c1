/// <summary>
/// Flies one ship through a generated asteroid field. Update reads input to steer, thrust and orbit
/// the camera, and drains fuel and oxygen each frame. Collisions turn impact speed and angle into
/// hull damage. GenerateLevel places asteroids under fieldOrigin and relays under relayParent, and
/// CompleteObjective counts serviced relays until WinGame starts. Death, restart and win run as
/// coroutines that move a black panel across the view. ResetGame destroys the spawned children,
/// restores stats and the starting pose, regenerates the field and slides the panel away.
/// inGameControls gates the input and is cleared by the death and win sequences.
/// </summary>
[System.Serializable]
public class PlayerScript : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject camstruct;
	public UnityEngine.GameObject camrotator;
	public float camFollowSpeed = 3;
	public UnityEngine.GameObject starCam;
	public float mouseSens = 1;
	public float rotSpeed = 3;
	public float zoomStep = 1;
	public float thrustAmount = 1;
	public UnityEngine.Transform stars;
	public UnityEngine.GameObject exhaustEffect;
	public UnityEngine.GameObject exhaustEffectModel;
	private UnityEngine.Animator exhaustEffectAnimator;
	public bool inGameControls = true;
	public UnityEngine.AudioSource audioSourceHumm;
	public UnityEngine.AudioClip soundHumm;
	public UnityEngine.AudioClip soundThrust;
	public UnityEngine.AudioClip soundBoost;
	public UnityEngine.AudioSource audioSourceShip;
	public UnityEngine.AudioSource audioSourceSpeech;
	public UnityEngine.AudioSource audioSourceLoop;
	public UnityEngine.AudioClip soundBump;
	public UnityEngine.AudioClip soundDie;
	public UnityEngine.AudioClip soundDieO2;
	public UnityEngine.AudioClip speechIntro;
	public UnityEngine.AudioClip speechDie;
	public UnityEngine.AudioClip speechWin;
	public UnityEngine.AudioClip speechWinBad;
	public UnityEngine.AudioClip soundService;
	public UnityEngine.GameObject blackScreen;
	/// <summary>
	/// True while the black panel covers the view; ResetGame checks it to decide whether to slide
	/// the panel away.
	/// </summary>
	private bool isBlack = false;
	/// <summary>
	/// Local x where the panel rests off-screen; slides move it between this value, 0 and its
	/// negative.
	/// </summary>
	private float blackScreenOffX = 1.5f;
	/// <summary>
	/// Captured in Start and restored by ResetGame.
	/// </summary>
	private UnityEngine.Quaternion originalRotation = UnityEngine.Quaternion.identity;
	/// <summary>
	/// Hull, oxygen and fuel are percentages starting at 100; only oxygen and fuel are capped at
	/// 100, in CompleteObjective.
	/// </summary>
	private float playerHP = 100;
	private float playerO2 = 100;
	private float playerFuel = 100;
	public float fuelDrainPerSecond = 0.3f;
	public UnityEngine.GUIText hullIntegrityText;
	public UnityEngine.GUIText playerFuelText;
	public float o2DrainPerSecond = 0.3f;
	public UnityEngine.GUIText o2text;
	public float collisionMaxDmg = 30;
	/// <summary>
	/// Impact speed at which a collision deals the full collisionMaxDmg before the angle reduction.
	/// </summary>
	public float collisionMaxSpeed = 500;
	public UnityEngine.AnimationCurve camShakeCurveX;
	public UnityEngine.AnimationCurve camShakeCurveY;
	public float camShakeMaxIntensity = 0.3f;
	public UnityEngine.GUIText thanksfortext;
	private int objectivesComplete = 0;
	private int maxObjectives = 5;
	public UnityEngine.GUIText relaysServiced;
	public int asteroidAmount = 100;
	public UnityEngine.Transform asteroidParent;
	public UnityEngine.GameObject[] asteroidPrefabs;
	public UnityEngine.GameObject hyperspaceRelayPrefab;
	public UnityEngine.Transform relayParent;
	public UnityEngine.Transform fieldOrigin;
	public UnityEngine.Vector3 fieldDimensions;
	public UnityEngine.Vector3 spinMax;
	public float spinProbability;
	public UnityEngine.Vector3 moveMax;
	public float moveProbability;
	/// <summary>
	/// Scaled by each asteroid piece's random size to give that piece's gravitational force.
	/// </summary>
	public float maxGravity = 4000;
	public UnityEngine.AnimationCurve sizeDistributionCurve;
	public UnityEngine.AnimationCurve fieldSizeCurveToMiddle;
	public virtual void DoSoundService() {
		audioSourceShip.pitch = 1f;
		audioSourceShip.PlayOneShot(soundService);
	}
	public virtual void DisableExhaustEffect() => exhaustEffect.SetActive(false);
	public virtual System.Collections.IEnumerator SlideToBlack() {
		float timer = 0;
		float time = 0.3f;
		// The panel is first forced to its off-screen start, so the slide begins there whatever
		// position it was left in.
		blackScreen.SetActive(true);
		UnityEngine.Vector3 position = blackScreen.transform.localPosition;
		position.x = blackScreenOffX;
		blackScreen.transform.localPosition = position;
		while (timer < time) {
			position = blackScreen.transform.localPosition;
			// The screen slides from blackScreenOffX to 0 over 0.3 seconds, and the end is set to
			// exactly 0 because the timer can overshoot.
			position.x = blackScreenOffX * (1 - timer / time);
			blackScreen.transform.localPosition = position;
			yield return new UnityEngine.WaitForEndOfFrame();
			timer += UnityEngine.Time.deltaTime;
		}
		position = blackScreen.transform.localPosition;
		position.x = 0;
		blackScreen.transform.localPosition = position;
		isBlack = true;
	}
	/// <summary>
	/// Covers the view at once with no animation; Start and Die use it.
	/// </summary>
	public virtual void SetBlack() {
		blackScreen.SetActive(true);
		isBlack = true;
		UnityEngine.Vector3 position = blackScreen.transform.localPosition;
		position.x = 0;
		blackScreen.transform.localPosition = position;
	}
	public virtual System.Collections.IEnumerator SlideToNormal() {
		float timer = 0;
		float time = 0.3f;
		blackScreen.SetActive(true);
		UnityEngine.Vector3 position = blackScreen.transform.localPosition;
		position.x = 0;
		blackScreen.transform.localPosition = position;
		// The timer counts down, so x runs from 0 toward -blackScreenOffX; with an offset of 1.5,
		// halfway gives x = -0.75.
		timer = time;
		while (timer > 0) {
			position = blackScreen.transform.localPosition;
			// Slides from 0 to -blackScreenOffX, then parks at +blackScreenOffX, ready for the next
			// SlideToBlack.
			position.x = -blackScreenOffX * (1 - timer / time);
			blackScreen.transform.localPosition = position;
			yield return new UnityEngine.WaitForEndOfFrame();
			timer -= UnityEngine.Time.deltaTime;
		}
		position = blackScreen.transform.localPosition;
		position.x = blackScreenOffX;
		blackScreen.transform.localPosition = position;
		// The panel is hidden only after parking, so the next slide starts from the off-screen
		// side.
		blackScreen.SetActive(false);
		isBlack = false;
	}
	public virtual void ResetGame() {
		thanksfortext.gameObject.SetActive(false);
		// Destroy is deferred to the end of the frame, so removing children while iterating is
		// fine, and the old asteroids still exist while GenerateLevel spawns new ones in this same
		// frame.
		foreach (UnityEngine.Transform child in fieldOrigin) {
			UnityEngine.Object.Destroy(child.gameObject);
		}
		foreach (UnityEngine.Transform child in relayParent) {
			UnityEngine.Object.Destroy(child.gameObject);
		}
		playerHP = 100;
		playerO2 = 100;
		playerFuel = 100;
		// The "#" format rounds to a whole number, so 99.6 shows as 100.
		o2text.text = "O²: " + playerO2.ToString("#") + "%";
		objectivesComplete = 0;
		hullIntegrityText.text = "HULL INTEGRITY: " + playerHP.ToString("#") + "%";
		relaysServiced.text = "RELAYS SERVICED: " + objectivesComplete + " OF " + maxObjectives;
		playerFuelText.text = "FUEL: " + playerFuel.ToString("#") + "%";
		transform.position = UnityEngine.Vector3.zero;
		transform.rotation = originalRotation;
		// Velocities are cleared so the ship does not carry momentum from the previous run.
		rigidbody.velocity = UnityEngine.Vector3.zero;
		rigidbody.angularVelocity = UnityEngine.Vector3.zero;
		GenerateLevel();
		// Only slides the panel away if a death or fade covered the view.
		if (isBlack) StartCoroutine(SlideToNormal());
		inGameControls = true;
		// The hum is restarted because Die stops it.
		audioSourceHumm.Play();
	}
	/// <summary>
	/// The slide is started but not awaited; it takes about 0.3 seconds, so the one-second wait has
	/// the view covered before the reset.
	/// </summary>
	public virtual System.Collections.IEnumerator ResetWithFade() {
		StartCoroutine(SlideToBlack());
		yield return new UnityEngine.WaitForSeconds(1f);
		ResetGame();
	}
	/// <summary>
	/// type 0 plays the hull death sound; any other value plays the oxygen one. The sequence takes
	/// about three seconds before ResetGame: black at once, then the speech after one second, then
	/// two more seconds.
	/// </summary>
	public virtual System.Collections.IEnumerator Die(int type) {
		SetBlack();
		audioSourceHumm.Stop();
		audioSourceLoop.Stop();
		if (type == 0) audioSourceShip.PlayOneShot(soundDie); else audioSourceShip.PlayOneShot(soundDieO2);
		inGameControls = false;
		yield return new UnityEngine.WaitForSeconds(1f);
		audioSourceSpeech.PlayOneShot(speechDie);
		yield return new UnityEngine.WaitForSeconds(2f);
		ResetGame();
	}
	/// <summary>
	/// Subtracts hpToAdd from playerHP, so a positive value is damage; OnCollisionEnter passes its
	/// computed damage here.
	/// </summary>
	public virtual void AddHP(float hpToAdd) {
		playerHP -= hpToAdd;
		hullIntegrityText.text = "HULL INTEGRITY: " + playerHP.ToString("#") + "%";
		// Not being above zero covers both zero and NaN; Die clears inGameControls on its first
		// step, so further hits during the death delay start no other Die.
		if (!(playerHP > 0) && inGameControls) StartCoroutine(Die(0));
	}
	/// <summary>
	/// Update calls this every frame while inGameControls is set, so the drain is per second.
	/// </summary>
	public virtual void DrainO2() {
		playerO2 -= o2DrainPerSecond * UnityEngine.Time.deltaTime;
		o2text.text = "O²: " + playerO2.ToString("#") + "%";
		// Die clears inGameControls before its first yield, which stops Update from calling this
		// again, so running out of oxygen starts only one Die.
		if (!(playerO2 > 0)) StartCoroutine(Die(1));
	}
	public virtual void OnCollisionEnter(UnityEngine.Collision collision) {
		// Damage grows with the square of speed. With max damage 30 and max speed 500, hitting at
		// 250 gives 30 × 62500 / 250000 = 7.5.
		float damage = UnityEngine.Mathf.Clamp(collisionMaxDmg * (rigidbody.velocity.sqrMagnitude / (collisionMaxSpeed * collisionMaxSpeed)), 0, collisionMaxDmg);
		// Subtracts up to half the max damage per 90° between the velocity and the direction to
		// the other object's pivot. A head-on hit loses nothing, while a 90° graze loses 15, which
		// takes 7.5 below zero before the clamp.
		damage -= collisionMaxDmg * 0.5f * UnityEngine.Vector3.Angle(rigidbody.velocity, collision.gameObject.transform.position - transform.position) / 90;
		damage = UnityEngine.Mathf.Clamp(damage, 0, collisionMaxDmg);
		// Shake strength is the damage fraction, kept at least 0.01 so harmless bumps still shake.
		// For example, 7.5 / 30 gives 0.25.
		StartCoroutine(CamShake(UnityEngine.Mathf.Clamp(damage / collisionMaxDmg, 0.01f, camShakeMaxIntensity)));
		// The randomized pitch persists on this source; DoSoundService sets it back to 1 before
		// its own sound.
		audioSourceShip.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
		audioSourceShip.PlayOneShot(soundBump);
		AddHP(damage);
	}
	public virtual System.Collections.IEnumerator CamShake(float camShakeIntensity) {
		float timer = 0;
		float time = 0.5f;
		// Signs are chosen once per shake, so the curves play mirrored in one of four directions.
		// Mathf.Sign returns 1 for zero.
		float rndSignX = UnityEngine.Mathf.Sign(UnityEngine.Random.Range(-1f,1f));
		float rndSignY = UnityEngine.Mathf.Sign(UnityEngine.Random.Range(-1f,1f));
		while (timer < time) {
			UnityEngine.Vector3 position = camrotator.transform.localPosition;
			position.x = rndSignX * camShakeIntensity * camShakeCurveX.Evaluate(timer / time);
			camrotator.transform.localPosition = position;
			position = camrotator.transform.localPosition;
			position.y = rndSignY * camShakeIntensity * camShakeCurveY.Evaluate(timer / time);
			camrotator.transform.localPosition = position;
			yield return new UnityEngine.WaitForEndOfFrame();
			timer += UnityEngine.Time.deltaTime;
		}
		// Offsets the rig only through camrotator's local position, then returns it to the origin
		// when done.
		camrotator.transform.localPosition = UnityEngine.Vector3.zero;
	}
	public virtual System.Collections.IEnumerator WinGame() {
		// Waits for the slide to finish before the speech and text.
		yield return StartCoroutine(SlideToBlack());
		// The better speech plays only when the hull is above 50.
		if (!(playerHP <= 50)) audioSourceSpeech.PlayOneShot(speechWin); else audioSourceSpeech.PlayOneShot(speechWinBad);
		inGameControls = false;
		thanksfortext.gameObject.SetActive(true);
		while (!UnityEngine.Input.anyKey) yield return new UnityEngine.WaitForEndOfFrame();
		UnityEngine.Application.LoadLevel(0);
	}
	/// <summary>
	/// Each relay adds 15 fuel and 8 oxygen, capped at 100, so fuel at 90 becomes 100. The win
	/// starts when the count reaches maxObjectives, which is also the number of relays
	/// GenerateLevel spawns.
	/// </summary>
	public virtual void CompleteObjective() {
		playerFuel = UnityEngine.Mathf.Clamp(playerFuel + 15, 0, 100);
		playerO2 = UnityEngine.Mathf.Clamp(playerO2 + 8, 0, 100);
		objectivesComplete++;
		relaysServiced.text = "RELAYS SERVICED: " + objectivesComplete + " OF " + maxObjectives;
		if (objectivesComplete >= maxObjectives) StartCoroutine(WinGame());
	}
	public virtual void Awake() {
		((UnityEngine.Behaviour) starCam.GetComponent("FlareLayer")).enabled = false;
		// Cached because Update cross-fades this animator between flame states.
		exhaustEffectAnimator = (UnityEngine.Animator) exhaustEffectModel.GetComponent(typeof(UnityEngine.Animator));
	}
	public virtual void Start() {
		// Captured before any movement so ResetGame can restore the starting facing.
		originalRotation = transform.rotation;
		// Starts covered, builds the field, then slides the panel away to reveal it.
		SetBlack();
		GenerateLevel();
		StartCoroutine(SlideToNormal());
		thanksfortext.gameObject.SetActive(false);
		audioSourceSpeech.PlayOneShot(speechIntro);
	}
	public virtual void GenerateLevel() {
		UnityEngine.GameObject asteroid = null;
		UnityEngine.Vector3 position;
		UnityEngine.Quaternion rotation;
		float gravity;
		float size = 1;
		for (int i = 0; i < asteroidAmount; i++) {
			// The field extends along negative x from fieldOrigin and along positive y and z,
			// within fieldDimensions.
			position = new UnityEngine.Vector3(fieldOrigin.position.x + UnityEngine.Random.Range(0f, -fieldDimensions.x), fieldOrigin.position.y + UnityEngine.Random.Range(0f, fieldDimensions.y), fieldOrigin.position.z + UnityEngine.Random.Range(0f, fieldDimensions.z));
			// The int overload of Random.Range gives whole degrees from 0 to 359.
			rotation = UnityEngine.Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360));
			asteroid = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(asteroidPrefabs[UnityEngine.Random.Range(0, asteroidPrefabs.Length)], position, rotation);
			// Parenting comes first because the size curves below read the local position relative
			// to fieldOrigin.
			asteroid.transform.parent = fieldOrigin;
			foreach (UnityEngine.Transform child in asteroid.transform) {
				size = sizeDistributionCurve.Evaluate(UnityEngine.Random.value);
				// Asteroids near the field's x and y origin versus its far edge get scaled by
				// fieldSizeCurveToMiddle. An asteroid halfway along x samples the curve at 0.5.
				// All children of one asteroid share these two factors and differ only by the
				// random size draw.
				size *= fieldSizeCurveToMiddle.Evaluate(UnityEngine.Mathf.Clamp01(UnityEngine.Mathf.Abs(asteroid.transform.localPosition.x / fieldDimensions.x)));
				size *= fieldSizeCurveToMiddle.Evaluate(UnityEngine.Mathf.Clamp01(UnityEngine.Mathf.Abs(asteroid.transform.localPosition.y / fieldDimensions.y)));
				// Gravity is proportional to the piece's size.
				gravity = size * maxGravity;
				((GravityForce) child.gameObject.GetComponent(typeof(GravityForce))).player = gameObject;
				((GravityForce) child.gameObject.GetComponent(typeof(GravityForce))).gravitationalForce = gravity;
				child.localScale = UnityEngine.Vector3.one * size * 2.13f;
			}
			// Spin is applied when a random value falls below spinProbability, so 0 gives no spin.
			// Movement on the next line works the same way.
			if (!(UnityEngine.Random.value >= spinProbability)) asteroid.rigidbody.angularVelocity = new UnityEngine.Vector3(UnityEngine.Random.Range(-spinMax.x, spinMax.x), UnityEngine.Random.Range(-spinMax.y, spinMax.y), UnityEngine.Random.Range(-spinMax.z, spinMax.z));
			if (!(UnityEngine.Random.value >= moveProbability)) asteroid.rigidbody.velocity = new UnityEngine.Vector3(UnityEngine.Random.Range(-moveMax.x, moveMax.x), UnityEngine.Random.Range(-moveMax.y, moveMax.y), UnityEngine.Random.Range(-moveMax.z, moveMax.z));
		}
		UnityEngine.GameObject relay = null;
		for (int i = 0; i < maxObjectives; i++) {
			// Relays are kept between 25% and 75% of the field depth on x.
			position = new UnityEngine.Vector3(fieldOrigin.position.x + UnityEngine.Random.Range(-fieldDimensions.x * 0.25f, -fieldDimensions.x * 0.75f), fieldOrigin.position.y + UnityEngine.Random.Range(0f, fieldDimensions.y), fieldOrigin.position.z + UnityEngine.Random.Range(0f, fieldDimensions.z));
			rotation = UnityEngine.Quaternion.Euler(0f, UnityEngine.Random.Range(0, 360), 0f);
			relay = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(hyperspaceRelayPrefab, position, rotation);
			relay.transform.parent = relayParent;
			((Objective) relay.transform.Find("objective").gameObject.GetComponent(typeof(Objective))).SetPlayerScript(gameObject, this);
			UnityEngine.Vector3 panelAngles = relay.transform.Find("solarPanelBase").localEulerAngles;
			panelAngles.y = UnityEngine.Random.Range(0, 360);
			relay.transform.Find("solarPanelBase").localEulerAngles = panelAngles;
		}
	}
	public virtual void Update() {
		// The camera rig follows the ship's position every frame, even while controls are off.
		camstruct.transform.position = transform.position;
		if (inGameControls) {
			if (UnityEngine.Input.GetAxis("Horizontal") != 0) transform.Rotate(0f, 0f, -UnityEngine.Input.GetAxis("Horizontal") * rotSpeed * UnityEngine.Time.deltaTime);
			// Holding the middle button orbits the camera without turning the ship. When it is
			// released, the camera eases back to center and the mouse turns the ship, with the rig
			// lagging by camFollowSpeed.
			if (!UnityEngine.Input.GetMouseButton(2)) {
				camrotator.transform.localRotation = UnityEngine.Quaternion.Slerp(camrotator.transform.localRotation, UnityEngine.Quaternion.identity, 10 * UnityEngine.Time.deltaTime);
				if (UnityEngine.Input.GetAxis("Mouse X") != 0) transform.Rotate(0f, UnityEngine.Input.GetAxis("Mouse X") * mouseSens, 0f);
				if (UnityEngine.Input.GetAxis("Mouse Y") != 0) transform.Rotate(-UnityEngine.Input.GetAxis("Mouse Y") * mouseSens, 0f, 0f);
				camstruct.transform.rotation = UnityEngine.Quaternion.Slerp(camstruct.transform.rotation, transform.rotation, camFollowSpeed * UnityEngine.Time.deltaTime);
			}
			else camrotator.transform.Rotate(-UnityEngine.Input.GetAxis("Mouse Y") * mouseSens, UnityEngine.Input.GetAxis("Mouse X") * mouseSens, 0f);
			// Scrolling moves the main camera along its offset from the rig, scaled by zoomStep.
			if (UnityEngine.Input.GetAxis("Mouse ScrollWheel") != 0) UnityEngine.Camera.main.transform.Translate(-UnityEngine.Camera.main.transform.localPosition.normalized * zoomStep * UnityEngine.Input.GetAxis("Mouse ScrollWheel"));
			// A thrust press with fuel left locks the cursor, shows the exhaust and starts the
			// loop. The loop keeps the boost pitch if Boost is already held.
			if (UnityEngine.Input.GetButtonDown("Thrust") && !(playerFuel <= 0)) {
				UnityEngine.Screen.lockCursor = true;
				UnityEngine.Screen.showCursor = false;
				exhaustEffect.SetActive(true);
				audioSourceLoop.Play();
				if (!UnityEngine.Input.GetButton("Boost")) audioSourceLoop.pitch = 1f;
			}
			// Release stops the effect regardless of fuel.
			if (UnityEngine.Input.GetButtonUp("Thrust")) {
				audioSourceLoop.Stop();
				exhaustEffect.SetActive(false);
			}
			if (UnityEngine.Input.GetButton("Thrust") && !(playerFuel <= 0)) {
				if (UnityEngine.Input.GetButtonDown("Boost")) {
					audioSourceLoop.pitch = 1.3f;
					exhaustEffectAnimator.CrossFade("flameBoost", 0.5f);
				}
				if (UnityEngine.Input.GetButtonUp("Boost")) {
					audioSourceLoop.pitch = 1f;
					exhaustEffectAnimator.CrossFade("flameJiggle", 0.5f);
				}
				// Boost gives three times the normal impulse (1.5 against 0.5) at four times the
				// fuel drain. With a drain of 0.3, that is 1.2% per second against 0.3%.
				if (UnityEngine.Input.GetButton("Boost")) {
					rigidbody.AddForce(transform.forward * thrustAmount * UnityEngine.Time.deltaTime * 1.5f, UnityEngine.ForceMode.Impulse);
					playerFuel -= fuelDrainPerSecond * 4 * UnityEngine.Time.deltaTime;
				}
				else {
					rigidbody.AddForce(transform.forward * thrustAmount * UnityEngine.Time.deltaTime * 0.5f, UnityEngine.ForceMode.Impulse);
					playerFuel -= fuelDrainPerSecond * UnityEngine.Time.deltaTime;
				}
				playerFuelText.text = "FUEL: " + playerFuel.ToString("#") + "%";
			}
			if (UnityEngine.Input.GetButtonDown("Restart")) StartCoroutine(ResetWithFade());
			DrainO2();
		}
		else if (!UnityEngine.Input.GetMouseButton(1)) {
			camrotator.transform.localRotation = UnityEngine.Quaternion.Slerp(camrotator.transform.localRotation, UnityEngine.Quaternion.identity, 10 * UnityEngine.Time.deltaTime);
			camstruct.transform.rotation = UnityEngine.Quaternion.Slerp(camstruct.transform.rotation, transform.rotation, camFollowSpeed * UnityEngine.Time.deltaTime);
		}
		else camrotator.transform.Rotate(-UnityEngine.Input.GetAxis("Mouse Y") * mouseSens, UnityEngine.Input.GetAxis("Mouse X") * mouseSens, 0f);
		// The star camera copies only the rotation, so the background turns with the view but
		// never moves.
		starCam.transform.rotation = UnityEngine.Camera.main.transform.rotation;
	}
}
