// The example (the start): plays the Unity engine's part for the scripts of src/ on the stand-in of
// stubs/UnityEngine. It builds scene 0 (the splash) and scene 1 (the level) as the editor would have
// set them up, runs fixed frames and turns typed lines into input and physics events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Game
{
    /// <summary>
    /// Each frame adds this to Host.time and Time.deltaTime, so 50 frames make one second of game
    /// time.
    /// </summary>
    public const float DeltaTime = 0.02f;
    /// <summary>
    /// Run returns this for any line it cannot read. Axis names are typed here without their space.
    /// </summary>
    public const string Usage = "usage: [frames] [Thrust] [Boost] [Restart] [mouse0] [mouse1] [mouse2] [Horizontal=v] [MouseX=v] [MouseY=v] [MouseScrollWheel=v] | hit | enter NAME | exit NAME";
    static readonly string[] Buttons = { "Thrust", "Boost", "Restart", "mouse0", "mouse1", "mouse2" };
    /// <summary>
    /// Axis names as the scripts ask for them. Run matches a typed word against each name with its
    /// space removed, so "MouseX=1" sets "Mouse X" to 1.
    /// </summary>
    static readonly string[] Axes = { "Horizontal", "Mouse X", "Mouse Y", "Mouse ScrollWheel" };

    public int level;
    public GameObject ship;

    public Game()
    {
        // Input is static and outlives any one Game. Two empty calls empty both the held set and
        // the one held before it, so no button left over from an earlier Game counts as down or up
        // in the first frame.
        for (int i = 0; i < 2; i++) Input.Set(new string[0], new Dictionary<string, float>()); // nothing held before the start
        Load(0);
    }

    public static void Main()
    {
        // The stub formats AudioSource pitch with the current culture, so this keeps a '.' decimal
        // point in every logged number.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var game = new Game();
        // Answers each input line with one status line until input ends.
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(game.Run(line));
    }

    // One typed line: frames to hold buttons and axes for, or a physics event; then the status.
    public string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && (words[0] == "enter" || words[0] == "exit"))
        {
            // With several objects of that name, the one nearest the ship gets the message.
            var trigger = Nearest(g => g.name == words[1]);
            if (trigger == null) return "nothing named " + words[1] + " here";
            // The ship's Collider goes as the argument. In the splash scene the ship has none, so
            // the argument is null. Send gives the trigger's behaviours Awake and Start before the
            // message if they have not had them.
            Host.Send(trigger, words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", ship.GetComponent(typeof(Collider)));
            return Status();
        }
        if (line.Trim() == "hit")
        {
            // An asteroid is any object in the scene whose parent is named "field". Among them,
            // the one nearest the ship is hit.
            var asteroid = Nearest(g => g.transform.parent != null && g.transform.parent.gameObject.name == "field");
            if (asteroid == null) return "nothing to hit here";
            // The collision is reported to the ship's behaviours, with the asteroid as the thing
            // it hit.
            Host.Send(ship, "OnCollisionEnter", new Collision { gameObject = asteroid });
            return Status();
        }
        // Only the first word may be a frame count, and a missing count means one frame. "0" gives
        // usage because frames < 1. "3 MouseX=left" gives usage because "left" is not a float and
        // a later word cannot be a count. If a parse fails, frames is overwritten, but Run then
        // returns Usage anyway.
        int frames = 1;
        var held = new List<string>();
        var axes = new Dictionary<string, float>();
        for (int i = 0; i < words.Length; i++)
        {
            var pair = words[i].Split('=');
            var axis = Axes.FirstOrDefault(a => a.Replace(" ", "") == pair[0]);
            if (Buttons.Contains(words[i])) held.Add(words[i]);
            else if (axis != null && pair.Length == 2 && float.TryParse(pair[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value)) axes[axis] = value;
            else if (i > 0 || !int.TryParse(words[i], out frames) || frames < 1) return Usage;
        }
        // The same buttons are set for every frame of the line, so GetButtonDown is true only in
        // the first frame, and only if the button was not held in the line before.
        for (int i = 0; i < frames; i++)
        {
            Input.Set(held, axes);
            Host.Frame(DeltaTime);
            // A level asked for during a frame is built after that frame ends, and any remaining
            // frames of the line run in the new scene. Load clears levelToLoad, so it loads once.
            if (Host.levelToLoad >= 0) Load(Host.levelToLoad);
        }
        return Status();
    }

    /// <summary>
    /// Compares squared distances from the ship, among active objects in the running scene. OrderBy
    /// is stable, so a tie goes to the object created first. Gives null when nothing fits.
    /// </summary>
    GameObject Nearest(Func<GameObject, bool> fits) =>
        Host.scene.Where(fits).OrderBy(g => (g.transform.position - ship.transform.position).sqrMagnitude).FirstOrDefault();

    public string Status()
    {
        // Order: level and time, then the GUIText strings in creation order, the black screen's x
        // while it is in the scene, the ship, the main camera and the events logged since the last
        // status.
        var parts = new List<string> { FormattableString.Invariant($"level {level} t={Host.time:0.00}") };
        parts.AddRange(Host.scene.Select(g => g.GetComponent(typeof(GUIText))).OfType<GUIText>().Select(text => text.text));
        var black = Host.scene.FirstOrDefault(g => g.name == "blackScreen");
        if (black != null) parts.Add(FormattableString.Invariant($"black x={black.transform.localPosition.x:0.##}"));
        parts.Add("ship " + ship.transform.position + (ship.rigidbody != null ? " v " + ship.rigidbody.velocity : ""));
        parts.Add("camera " + Camera.main.transform.position);
        if (Host.log.Count > 0) parts.Add(string.Join(", ", Host.log));
        // Clearing here makes each status show only what happened since the previous one.
        Host.log.Clear();
        return string.Join(" | ", parts);
    }

    // Clears the world and builds scene n.
    public void Load(int n)
    {
        // Kills every object of the old scene and drops its coroutines, pending destroys and
        // pending level. Host.time is not reset and keeps running across loads.
        Host.Clear();
        level = n;
        // The ship that each builder returns is the reference point for Nearest and for Status.
        ship = n == 0 ? Splash() : Level();
    }

    /// <summary>
    /// The splash ship has no Rigidbody, so its status line shows no velocity.
    /// </summary>
    static GameObject Splash()
    {
        var ship = Obj("ship");
        ship.transform.rotation = Quaternion.Euler(-10, 30, 0);
        var splash = Obj("splash").AddComponent<SplashScreenScript>();
        splash.flame = Obj("flame", ship, 0, 0, -2);
        splash.flame.AddComponent<Animator>();
        splash.camStruct = Obj("camStruct").transform;
        // The main camera hangs under camStruct, so moving camStruct moves the view.
        MainCamera(splash.camStruct.gameObject);
        splash.player = ship.transform;
        return ship;
    }

    static GameObject Level()
    {
        var ship = Obj("ship");
        ship.AddComponent<Rigidbody>();
        ship.AddComponent<Collider>();
        var p = ship.AddComponent<PlayerScript>();
        // The player's settings below stand in for values an editor would set.
        p.thrustAmount = 100;
        p.rotSpeed = 90;
        p.camstruct = Obj("camstruct");
        p.camrotator = Obj("camrotator", p.camstruct);
        MainCamera(p.camrotator);
        p.starCam = Obj("starCamera");
        p.starCam.AddComponent<Camera>();
        p.starCam.AddComponent<FlareLayer>();
        p.stars = Obj("stars", p.starCam).transform;
        p.exhaustEffect = Obj("exhaust", ship, 0, 0, -2);
        // The exhaust starts hidden. It and its children stay out of Host.scene until it is set
        // active.
        p.exhaustEffect.SetActive(false);
        p.exhaustEffectModel = Obj("exhaustModel", p.exhaustEffect);
        p.exhaustEffectModel.AddComponent<Animator>();
        p.soundHumm = Clip("humm");
        p.soundThrust = Clip("thrust");
        p.soundBoost = Clip("boost");
        p.soundBump = Clip("bump");
        p.soundDie = Clip("die");
        p.soundDieO2 = Clip("dieO2");
        p.speechIntro = Clip("speechIntro");
        p.speechDie = Clip("speechDie");
        p.speechWin = Clip("speechWin");
        p.speechWinBad = Clip("speechWinBad");
        p.soundService = Clip("service");
        p.audioSourceHumm = Source("hummSource", ship, p.soundHumm);
        p.audioSourceShip = Source("shipSource", ship, null);
        p.audioSourceSpeech = Source("speechSource", ship, null);
        p.audioSourceLoop = Source("loopSource", ship, p.soundThrust);
        // A root object at local x 1.5, whose x Status reports as "black x=".
        p.blackScreen = Obj("blackScreen", null, 1.5f);
        p.hullIntegrityText = Text("HULL INTEGRITY: 100%");
        p.playerFuelText = Text("FUEL: 100%");
        p.o2text = Text("O²: 100%");
        p.relaysServiced = Text("RELAYS SERVICED: 0 OF 5");
        p.thanksfortext = Text("THANKS FOR PLAYING");
        p.camShakeCurveX = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(1, 0));
        p.camShakeCurveY = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        // Field origin and asteroid parent are one transform at (200, -200, 100), so spawned
        // asteroids are its children and "hit" can find them.
        p.fieldOrigin = p.asteroidParent = Obj("field", null, 200, -200, 100).transform;
        p.relayParent = Obj("relays").transform;
        p.fieldDimensions = new Vector3(400, 400, 3000);
        p.spinMax = p.moveMax = new Vector3(10, 10, 10);
        p.spinProbability = p.moveProbability = 0.3f;
        p.sizeDistributionCurve = new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(1, 1));
        p.fieldSizeCurveToMiddle = new AnimationCurve(new Keyframe(0, 0.3f), new Keyframe(0.5f, 1), new Keyframe(1, 0.3f));
        // Prefabs are never in the running scene. Instantiate copies them, and the copies come out
        // with isPrefab false and join the scene.
        p.asteroidPrefabs = new[] { Asteroid("asteroidA", 1), Asteroid("asteroidB", 2) };
        p.hyperspaceRelayPrefab = Prefab("relay");
        // The objective, arm, lights and grab point are children of the relay prefab. Instantiate
        // points each copy's fields at that copy's own parts.
        var objective = Obj("objective", p.hyperspaceRelayPrefab, 0, 0, -5).AddComponent<Objective>();
        objective.arm = Obj("arm", p.hyperspaceRelayPrefab);
        objective.arm.AddComponent<Animator>();
        objective.lights = Obj("lights", p.hyperspaceRelayPrefab);
        objective.grabPoint = Obj("grabPoint", p.hyperspaceRelayPrefab, 0, 0, -3).transform;
        Obj("solarPanelBase", p.hyperspaceRelayPrefab, 0, 4);

        // A rogue asteroid whose pull switches on near it, a zone that moves what enters it back
        // along z, and a cloud of debris that spins.
        var rogue = Obj("rogue", null, 20, 0, 150);
        rogue.AddComponent<Rigidbody>();
        var gravityField = Obj("gravityField", rogue);
        var gravity = gravityField.AddComponent<GravityForce>();
        gravity.player = ship;
        gravity.gravitationalForce = 2000;
        // Starts disabled, so Host.Frame does not call its Update until something enables it.
        gravity.enabled = false;
        var activator = gravityField.AddComponent<GravityActivator>();
        activator.startSpeed = 2;
        activator.gravityForceScript = gravity;
        Obj("resetZone", null, 0, 0, 3200).AddComponent<AsteroidReset>().resetDistance = 3000;
        var debris = Obj("debris", null, -20, 10, 80).AddComponent<GiveRandomSpin>();
        debris.spinMax = new Vector3(20, 20, 20);
        debris.spinProbability = 1;
        // Three debris rocks at local x 0, 3 and 6, each with a Rigidbody to receive a spin.
        for (int i = 0; i < 3; i++) Obj("debrisRock", debris.gameObject, 3 * i).AddComponent<Rigidbody>();
        return ship;
    }

    static GameObject Asteroid(string name, int rocks)
    {
        var asteroid = Prefab(name);
        asteroid.AddComponent<Rigidbody>();
        // Rocks sit at local x 0, 2, 4… along the asteroid. Their gravity starts off.
        for (int i = 0; i < rocks; i++) Obj("rock", asteroid, 2 * i).AddComponent<GravityForce>().enabled = false;
        return asteroid;
    }

    static GameObject Prefab(string name)
    {
        var prefab = Obj(name);
        // Keeps the object and its children out of Host.scene, so the prefab itself is never
        // updated or hit.
        prefab.isPrefab = true;
        return prefab;
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        // The parent is set first, so the local position below is measured from it. With no
        // parent, it is a world position.
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static void MainCamera(GameObject rig)
    {
        // Ten units behind and two above the rig. The tag is what Camera.main looks for.
        var camera = Obj("Main Camera", rig, 0, 2, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static AudioSource Source(string name, GameObject ship, AudioClip clip)
    {
        // Each source sits on its own child of the ship, and that child's name is the one pitch
        // changes are logged under.
        var source = Obj(name, ship).AddComponent<AudioSource>();
        source.clip = clip;
        return source;
    }

    static GUIText Text(string text)
    {
        // Each text is its own root object, so Status lists the texts in the order they were
        // created here.
        var guiText = Obj("text").AddComponent<GUIText>();
        guiText.text = text;
        return guiText;
    }
}
