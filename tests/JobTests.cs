// One test for each job of ../shared/JOBS.md, through the example's scenes, frames and typed lines,
// then the rules the jobs rest on. All in one class: the stand-in's world is shared, so they run in turn.
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts from a fresh scene 0 with
    /// nothing held. Host.time still carries over from earlier tests.
    /// </summary>
    readonly Game game = new Game();

    PlayerScript Level()
    {
        // One frame with mouse0 held leaves the splash. Load(1) runs after that frame, so the
        // level's behaviours have had no Awake, Start or Update yet, and tests run a frame before
        // relying on them.
        game.Run("mouse0");
        return (PlayerScript)game.ship.GetComponent(typeof(PlayerScript));
    }

    /// <summary>
    /// Throws if no active object in the scene has that name.
    /// </summary>
    static GameObject Named(string name) => Host.scene.First(g => g.name == name);

    /// <summary>
    /// A squared distance under 1e-4 allows each vector to differ by up to 0.01 in length.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).sqrMagnitude < 1e-4f, expected + " != " + actual);

    // Puts an asteroid 10 units straight ahead of the ship at the origin, the nearest one, and sets the ship's velocity.
    void Aim(Vector3 velocity)
    {
        // Moves the field's first child to (0, 0, 10), ten units straight ahead of the ship at the
        // origin. The field is filled only after the level's first frame, so callers run a frame
        // first.
        Named("field").transform.Cast<Transform>().First().position = new Vector3(0, 0, 10);
        game.ship.rigidbody.velocity = velocity;
    }

    string Service(int relays)
    {
        var status = "";
        for (int i = 0; i < relays; i++)
        {
            game.Run("enter objective");
            // Each relay gets 160 frames, 3.2 s, after the trigger, enough for one service to
            // finish. The trigger goes to whichever objective is nearest the ship.
            status = game.Run("160");
        }
        return status;
    }

    [Fact]
    public void Splash()
    {
        Assert.Contains("anim flameBoost", game.Run("10"));
        // After 10 frames, camStruct sits two units along the ship's facing.
        Near(game.ship.transform.forward * 2, Named("camStruct").transform.position);
        var status = game.Run("mouse0");
        // One mouse0 press locks the cursor and asks for level 1 in the same frame's log.
        Assert.Contains("cursor locked, load level 1", status);
        Assert.Equal(1, game.level);
    }

    [Fact]
    public void LevelStart()
    {
        var player = Level();
        var status = game.Run("1");
        // The flare layer is looked up by type name and is switched off after the first frame.
        Assert.False(((Behaviour)player.starCam.GetComponent("FlareLayer")).enabled);
        Assert.Contains("black x=", status);
        Assert.Contains("play speechIntro", status);
        Assert.DoesNotContain("THANKS", status);
        // Twenty frames later the black screen is out of the scene, so Status no longer mentions
        // it.
        Assert.DoesNotContain("black", game.Run("20"));
    }

    [Fact]
    public void FieldGeneration()
    {
        var player = Level();
        game.Run("1");
        var asteroids = player.fieldOrigin.Cast<Transform>().ToList();
        Assert.Equal(100, asteroids.Count);
        foreach (var asteroid in asteroids)
        {
            var p = asteroid.localPosition;
            // Local positions span the field dimensions (400, 400, 3000) from the origin, with x
            // running negative.
            Assert.True(p.x >= -400 && p.x <= 0 && p.y >= 0 && p.y <= 400 && p.z >= 0 && p.z <= 3000);
            foreach (Transform rock in asteroid)
            {
                var gravity = (GravityForce)rock.gameObject.GetComponent(typeof(GravityForce));
                Assert.Same(game.ship, gravity.player);
                // Each rock's scale follows its pull: a force of 4000 gives scale 2.13.
                Assert.Equal(gravity.gravitationalForce / 4000 * 2.13f, rock.localScale.x, 3);
            }
        }
        var spinning = asteroids.Count(a => a.rigidbody.angularVelocity.sqrMagnitude > 0);
        var drifting = asteroids.Count(a => a.rigidbody.velocity.sqrMagnitude > 0);
        Assert.InRange(spinning, 1, 99);
        Assert.InRange(drifting, 1, 99);
        var relays = player.relayParent.Cast<Transform>().ToList();
        Assert.Equal(5, relays.Count);
        Assert.All(relays, relay => Assert.InRange(relay.position.x, -100, 100));
        var objective = (Objective)relays[0].Find("objective").gameObject.GetComponent(typeof(Objective));
        Assert.Same(game.ship, objective.player);
        // The arm's parent is the relay copy, so Instantiate pointed the field at the copied arm
        // and not at the prefab's.
        Assert.Same(relays[0], objective.arm.transform.parent);
        Assert.Contains(relays, relay => relay.Find("solarPanelBase").localEulerAngles.y > 0);
    }

    [Fact]
    public void Flight()
    {
        var player = Level();
        var status = game.Run("10 Thrust");
        Assert.Contains("cursor locked, play thrust", status);
        Assert.True(player.exhaustEffect.activeInHierarchy);
        // Ten thrust frames give a velocity of 10, one per frame.
        Near(new Vector3(0, 0, 10), game.ship.rigidbody.velocity);
        status = game.Run("100 Thrust Boost");
        Assert.Contains("loopSource pitch 1.3, anim flameBoost", status);
        Assert.Contains("FUEL: 98%", status);
        // From 10 to 310 over 100 frames: boosting adds 3 per frame and costs 2% fuel.
        Near(new Vector3(0, 0, 310), game.ship.rigidbody.velocity);
        // Dropping Boost while still thrusting returns the pitch to 1 and the flame animation to
        // jiggle.
        Assert.Contains("loopSource pitch 1, anim flameJiggle", game.Run("Thrust"));
        Assert.Contains("stop thrust", game.Run("1"));
        Assert.False(player.exhaustEffect.activeInHierarchy);
        game.Run("10 MouseX=1");
        game.Run("10 MouseY=1");
        game.Run("10 Horizontal=1");
        // Each ten-frame axis run turns the ship one way: MouseY brings x to 350, MouseX brings y
        // to 10, and Horizontal brings z to 342.
        Near(new Vector3(350, 10, 342), game.ship.transform.localEulerAngles);
    }

    [Fact]
    public void CameraFollowsAndOrbits()
    {
        var player = Level();
        var main = UnityEngine.Camera.main.transform;
        // With mouse2 held, the mouse orbits the camera rig and leaves the ship unturned.
        game.Run("10 mouse2 MouseX=5");
        Near(Vector3.zero, game.ship.transform.localEulerAngles);
        Assert.True(player.camrotator.transform.localEulerAngles.y > 40);
        game.Run("50");
        // Fifty frames with no input swing the rig back to face forward.
        Near(Vector3.forward, player.camrotator.transform.localRotation * Vector3.forward);
        game.Run("1 MouseScrollWheel=2");
        // The camera starts √104 from its rig, at (0, 2, -10). A scroll of 2 brings it two units
        // closer.
        Assert.Equal(System.Math.Sqrt(104) - 2, System.Math.Sqrt(main.localPosition.sqrMagnitude), 2);
        game.Run("1 MouseX=30");
        Near(main.forward, player.starCam.transform.forward);
        player.inGameControls = false;
        game.Run("5 mouse1 MouseY=5");
        // With controls off, mouse1 and MouseY tilt the rig. An x above 300 is a negative pitch
        // wrapped into 0..360.
        Assert.True(player.camrotator.transform.localEulerAngles.x > 300);
    }

    [Fact]
    public void Oxygen()
    {
        var player = Level();
        player.o2DrainPerSecond = 500;
        // A drain of 500/s over one 0.02 s frame costs 10, giving 90%. Nine more frames reach 0.
        Assert.Contains("O²: 90%", game.Run("1"));
        var status = game.Run("9");
        Assert.Contains("stop humm, stop thrust, play dieO2", status);
        Assert.False(player.inGameControls);
    }

    [Fact]
    public void Collision()
    {
        var player = Level();
        game.Run("1");
        Aim(new Vector3(0, 0, 200));
        var status = game.Run("hit");
        // A hit at speed 200 costs 5% hull. Three hits at 1000 then take 95% down to 5%, 30% each,
        // and the fourth kills.
        Assert.Contains("HULL INTEGRITY: 95%", status);
        Assert.Contains("play bump", status);
        game.Run("2");
        // Two frames after a hit, the camera rig is shaken off its rest position.
        Assert.True(player.camrotator.transform.localPosition.sqrMagnitude > 0);
        Aim(new Vector3(0, 0, 1000));
        for (int i = 0; i < 3; i++) status = game.Run("hit");
        Assert.DoesNotContain("play die", status);
        Assert.Contains("HULL INTEGRITY: 5%", status);
        Assert.Contains("play die", game.Run("hit"));
    }

    [Fact]
    public void DeathAndReset()
    {
        var player = Level();
        game.Run("20");
        var oldField = player.fieldOrigin.Cast<Transform>().ToList();
        Aim(new Vector3(0, 0, 1000));
        for (int i = 0; i < 3; i++) game.Run("hit");
        var status = game.Run("hit");
        Assert.Contains("black x=0", status);
        Assert.Contains("stop humm, stop thrust, play die", status);
        Assert.False(player.inGameControls);
        // A hit after death plays no second death.
        Assert.DoesNotContain("play die", game.Run("hit"));
        Assert.Contains("play speechDie", game.Run("50"));
        // The level is still not reset 149 frames after death. It resets on the next frame, three
        // seconds in.
        Assert.DoesNotContain("HULL INTEGRITY: 100%", game.Run("99"));
        status = game.Run("1");
        Assert.Contains("HULL INTEGRITY: 100% | FUEL: 100% | O²: 100% | RELAYS SERVICED: 0 OF 5 | black x=", status);
        Assert.Contains("ship (0, 0, 0) v (0, 0, 0)", status);
        Assert.Contains("play humm", status);
        Assert.True(player.inGameControls);
        // Every asteroid of the old field is destroyed, which makes its object test false.
        Assert.All(oldField, asteroid => Assert.False(asteroid.gameObject));
        Assert.Equal(100, player.fieldOrigin.Cast<Transform>().Count());
        Assert.DoesNotContain("black", game.Run("20"));
    }

    [Fact]
    public void Restart()
    {
        var player = Level();
        game.Run("20 Thrust");
        // Restart shows the black screen at x 1.5, which reaches 0 within 20 frames.
        Assert.Contains("black x=1.5", game.Run("Restart"));
        Assert.Contains("black x=0", game.Run("20"));
        var status = game.Run("30");
        Assert.Contains("ship (0, 0, 0) v (0, 0, 0)", status);
        Assert.Contains("play humm", status);
    }

    [Fact]
    public void RelayService()
    {
        var player = Level();
        game.Run("20 Thrust");
        var status = game.Run("enter objective");
        Assert.Contains("play service, anim armAnimGrab", status);
        Assert.False(player.inGameControls);
        Assert.False(player.exhaustEffect.activeInHierarchy);
        var grabPoint = Host.scene.Where(g => g.name == "grabPoint").OrderBy(g => (g.transform.position - game.ship.transform.position).sqrMagnitude).First();
        // Entering the objective snaps the ship onto the nearest grab point.
        Near(grabPoint.transform.position, game.ship.transform.position);
        Assert.Contains("v (0, 0, 0)", game.Run("141"));
        Assert.Equal(5, Host.scene.Count(g => g.name == "lights"));
        status = game.Run("1");
        Assert.Contains("RELAYS SERVICED: 1 OF 5", status);
        // After 142 frames the service is done: that relay's lights and objective leave the scene.
        Assert.Equal(4, Host.scene.Count(g => g.name == "lights"));
        Assert.Equal(4, Host.scene.Count(g => g.name == "objective"));
        Assert.True(player.inGameControls);
        Assert.False(game.ship.rigidbody.isKinematic);
    }

    [Fact]
    public void Win()
    {
        var player = Level();
        game.Run("1");
        var status = Service(5);
        Assert.Contains("RELAYS SERVICED: 5 OF 5 | THANKS FOR PLAYING | black x=0", status);
        Assert.Contains("play speechWin", status);
        Assert.False(player.inGameControls);
        // After the win, a Boost press asks for the splash scene.
        Assert.Contains("load level 0", game.Run("Boost"));
        Assert.Equal(0, game.level);
    }

    [Fact]
    public void AsteroidGravity()
    {
        Level();
        game.Run("1");
        var rogue = Named("rogue").transform;
        // After one frame, the rogue drifts at startSpeed 2 along z.
        Near(new Vector3(0, 0, 2), rogue.rigidbody.velocity);
        game.Run("enter gravityField");
        var toRogue = rogue.position - game.ship.transform.position;
        game.Run("1");
        // One frame after entering, the ship has gained velocity toward the rogue that falls with
        // the square of the distance to it.
        Near(toRogue.normalized * (2000 / toRogue.sqrMagnitude * 0.75f), game.ship.rigidbody.velocity);
        var velocity = game.ship.rigidbody.velocity;
        game.Run("exit gravityField");
        game.Run("5");
        // After exit, the pull is off and the velocity holds.
        Near(velocity, game.ship.rigidbody.velocity);
    }

    [Fact]
    public void AsteroidReset()
    {
        Level();
        game.Run("20 Thrust");
        var before = game.ship.transform.position;
        game.Run("enter resetZone");
        // Entering the reset zone moves the ship 3000 back along z.
        Near(before - new Vector3(0, 0, 3000), game.ship.transform.position);
    }

    [Fact]
    public void RandomSpin()
    {
        Level();
        game.Run("1");
        Assert.All(Named("debris").transform.Cast<Transform>(), rock =>
        {
            var spin = rock.rigidbody.angularVelocity;
            // A spin probability of 1 spins every rock, each component within spinMax 20.
            Assert.True(spin.sqrMagnitude > 0 && System.Math.Abs(spin.x) <= 20 && System.Math.Abs(spin.y) <= 20 && System.Math.Abs(spin.z) <= 20);
        });
    }

    [Fact]
    public void NoThrustWithoutFuel()
    {
        var player = Level();
        player.fuelDrainPerSecond = 1000;
        game.Run("10 Thrust");
        // Draining 1000/s empties the 100% tank after 5 frames, so thrust stops at a velocity of
        // 5.
        Near(new Vector3(0, 0, 5), game.ship.rigidbody.velocity);
        game.Run("1");
        Assert.DoesNotContain("play thrust", game.Run("5 Thrust"));
        Near(new Vector3(0, 0, 5), game.ship.rigidbody.velocity);
    }

    [Fact]
    public void BumpAtRestAndSideways()
    {
        var player = Level();
        game.Run("1");
        Aim(Vector3.zero);
        // A hit at rest costs no hull but still shakes the camera slightly.
        Assert.Contains("HULL INTEGRITY: 100%", game.Run("hit"));
        game.Run("5");
        Assert.InRange(player.camrotator.transform.localPosition.sqrMagnitude, 1e-12f, 2e-4f);
        Aim(new Vector3(1000, 0, 0));
        // A sideways hit at 1000 costs 15%, half of a head-on one.
        Assert.Contains("HULL INTEGRITY: 85%", game.Run("hit"));
    }

    [Theory]
    [InlineData(1, "play speechWin")]
    [InlineData(2, "play speechWinBad")]
    public void WinSpeechByHull(int hits, string speech)
    {
        var player = Level();
        game.Run("1");
        player.collisionMaxDmg = 25;
        Aim(new Vector3(0, 0, 1000));
        for (int i = 0; i < hits; i++) game.Run("hit");
        // The ship is stopped so that the services are not disturbed by its drift.
        game.ship.rigidbody.velocity = Vector3.zero;
        // The winning speech depends on the hull left after these hits at collisionMaxDmg 25.
        Assert.EndsWith(speech, Service(5));
    }

    [Fact]
    public void RefundsCappedAt100()
    {
        Level();
        game.Run("50 Thrust Boost");
        // Servicing a relay refills oxygen and fuel but never past 100%.
        Assert.Contains("O²: 100%", Service(1));
        Assert.Contains("FUEL: 100%", game.Run("Thrust"));
    }

    [Fact]
    public void UnreadableLines()
    {
        Assert.Equal(Game.Usage, game.Run("fly"));
        Assert.Equal(Game.Usage, game.Run("0"));
        Assert.Equal(Game.Usage, game.Run("3 MouseX=left"));
        // Unreadable lines run no frame, so the game is still in the splash.
        Assert.StartsWith("level 0 t=", game.Run("2"));
    }
}
