/*
 * Scene-level tests that fly single-player aircraft in the Athens and Dubai scenes and check the
 * results of cockpit and menu actions. Each test sets up the aircraft through Fly and changes its
 * rigidbody velocity or transform directly. It then waits briefly so the game can react before the
 * asserts. The areas covered are sounds, the camera system, camera shake, pushback, brakes,
 * floating-origin shifts and scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class SceneTests : Game
    {
        static AudioSource Sound(string name) => Obj(name).GetComponent<AudioSource>();

        /// <summary>
        /// Replaces the rigidbody velocity with a straight-ahead speed in m/s. Any sideways or
        /// vertical motion the aircraft had is cleared.
        /// </summary>
        static void Speed(Aerodynamics aircraft, float metresPerSecond) => aircraft.airplane_rb.velocity = aircraft.transform.forward * metresPerSecond;

        [Fact]
        public void SoundsClickStartEngineAndRollWithSpeed()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Gate);
            Run("touch engStartSel", "release");

            Assert.Equal("Click", Sound("cockpit_sounds").clip.name);
            Assert.Equal("EngineStart", Sound("AudioSource_Secondary").clip.name);

            Speed(aircraft, 10);
            Run("wait 0.1");
            // The ground-roll volume scales at 0.05 per knot. At 10 m/s, about 19.4 knots, this
            // gives about 0.97.
            Assert.Equal(0.05f * aircraft.getForwardSpeedKnots(), Sound("Ground Wheels Roll").volume, 2);
            Assert.Equal(0.7f, Sound("Exterior Sounds").volume);
            AssertNoException();
        }

        [Fact]
        public void GearFlapsSpoolUpTouchdownAndEngineShutPlayTheirSounds()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Air);
            Run("touch LDG_GEAR_LEVER", "release");
            Assert.Equal("Gear", Sound("cockpit_sounds").clip.name);
            Run("slide FlapSlider 1");
            Assert.Equal("Flaps", Sound("cockpit_sounds").clip.name);
            Assert.Equal(0.2f, Sound("cockpit_sounds").volume);

            Run("slide ThrustSlider 0.6", "wait 0.1", "slide ThrustSlider 1", "wait 0.1");
            Assert.Equal("spoolUpMaxThrust", Sound("AudioSource_Secondary").clip.name);
            Assert.Equal(0.7f, Sound("AudioSource_Secondary").volume);

            Vector3 p = aircraft.transform.position;
            // Dropping the aircraft to the gate height puts it on the ground at flight speed. The
            // test expects reverse thrust to engage and the wheel-roll volume to reach full.
            aircraft.transform.position = new Vector3(p.x, GlobalSettings.LGAV.GateStartPosition.y, p.z);
            Run("wait 0.1");
            Assert.True(aircraft.reverseThrust);
            Assert.Equal("reverseThrust", Sound("AudioSource_Secondary").clip.name);
            Assert.Equal(1f, Sound("Ground Wheels Roll").volume);
            Assert.Equal(0.7f, Sound("Exterior Sounds").volume);

            // The aircraft must be stopped before the engine selector switches it off rather than
            // starting it again.
            Speed(aircraft, 0);
            Run("wait 0.1", "touch engStartSel", "release");
            Assert.Equal("Click", Sound("cockpit_sounds").clip.name);
            Assert.Equal("EngineShut", Sound("AudioSource_Secondary").clip.name);
        }

        [Fact]
        public void GroundRollVolumeIsZeroUpTo5KnotsAndInTheAir()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Gate);
            // At 2 m/s, about 3.9 knots, the speed is under the 5-knot floor, so both volumes stay
            // silent.
            Speed(aircraft, 2);
            Run("wait 0.1");
            Assert.Equal(0f, Sound("Ground Wheels Roll").volume);
            Assert.Equal(0f, Sound("Exterior Sounds").volume);

            // At 4 m/s, about 7.8 knots, the roll volume comes to about 0.39, while the exterior
            // sound stays off.
            Speed(aircraft, 4);
            Run("wait 0.1");
            Assert.Equal(0.05f * aircraft.getForwardSpeedKnots(), Sound("Ground Wheels Roll").volume, 3);
            Assert.Equal(0f, Sound("Exterior Sounds").volume);

            Speed(aircraft, 20);
            // Lifting the aircraft 50 m leaves it airborne, so both ground sounds fall silent even
            // at 20 m/s.
            aircraft.transform.position += Vector3.up * 50;
            Run("wait 0.1");
            Assert.Equal(0f, Sound("Ground Wheels Roll").volume);
            Assert.Equal(0f, Sound("Exterior Sounds").volume);
        }

        [Fact]
        public void CamerasToggleZoomBankSwipeAndReset()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Air);
            Camera cockpit = Obj("Main Camera Cockpit").GetComponent<Camera>();
            Transform look = cockpit.transform;
            Quaternion start = look.localRotation;

            Run("call cameraScript toggleCamera");
            Assert.False(cockpit.enabled);
            Assert.True(Obj("Main Camera WingView").GetComponent<Camera>().enabled);

            // Moving the cam slider up narrows the field of view to 40 degrees, and moving it down
            // widens it to 80.
            Run("stick \"Fixed Cam Slider\" 1700 640", "wait 1");
            Assert.Equal(40f, cockpit.fieldOfView);
            Run("stick \"Fixed Cam Slider\" 1700 440", "wait 1");
            Assert.Equal(80f, cockpit.fieldOfView);
            Run("stick \"Fixed Cam Slider\" release");

            // A roll input banks the aircraft, and the cockpit camera's z angle must follow that
            // bank to two decimal places.
            Run("stick \"Fixed Joystick Left\" 350 250", "wait 1");
            Assert.NotEqual(0f, aircraft.transform.eulerAngles.z, 1);
            Assert.Equal(aircraft.transform.eulerAngles.z, look.eulerAngles.z, 2);

            float yaw = look.eulerAngles.y;
            // A 200-pixel horizontal swipe must turn the view's yaw. Dragging back to 0 keeps the
            // touch alive until release.
            Run("touch 960 540", "drag 200 0", "drag 0 0");
            Assert.NotEqual(yaw, look.eulerAngles.y, 1);

            Run("release", "call cameraScript resetCameraTransform");
            Assert.True(cockpit.enabled);
            // The reset rotation is compared with the default rotation that cameraScript keeps in
            // a private field.
            Assert.Equal(Private<Quaternion>(Find<cameraScript>(), "CockpitCameraDefaultRotation"), look.localRotation);
            AssertNoException();
        }

        [Fact]
        public void CameraCycleIsWingRearThenWingFrontThenCockpit()
        {
            // On a scene loaded without Fly, the first toggle switches to the wing view and leaves
            // the panoramic camera off.
            Run("load SceneAthens", "call cameraScript toggleCamera");
            Assert.False(Obj("Main Camera Panoramic").GetComponent<Camera>().enabled);
            Assert.Equal(Obj("Main Camera WingView").GetComponent<Camera>(), Camera.main);

            Fly("SceneAthens", StartMode.Air);
            Camera cockpit = Obj("Main Camera Cockpit").GetComponent<Camera>(), wing = Obj("Main Camera WingView").GetComponent<Camera>();
            Transform wingview = Obj("window_wingview").transform;

            Run("call cameraScript toggleCamera");
            Assert.True(wing.enabled && !cockpit.enabled);
            Run("call cameraScript toggleCamera");
            Assert.True(wing.enabled && !cockpit.enabled);
            // The second wing view places the window at local z = 6.2. After cycling through the
            // cockpit, the next wing view places it at -3.2.
            Assert.Equal(6.2f, wingview.localPosition.z, 3);
            Run("call cameraScript toggleCamera");
            Assert.True(cockpit.enabled && !wing.enabled);
            Run("call cameraScript toggleCamera");
            Assert.True(wing.enabled && !cockpit.enabled);
            Assert.Equal(-3.2f, wingview.localPosition.z, 3);
        }

        [Fact]
        public void ShakeAndGroundRumbleMoveTheCockpitCamera()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Gate);
            Transform look = Obj("Main Camera Cockpit").transform;
            Vector3 origin = look.localPosition;

            Run("call cameraScript ShakeCameraOnce 0.5", "wait 0.1");
            // The offset must be nonzero but no more than 0.005 while the shake runs.
            Assert.InRange((look.localPosition - origin).magnitude, 1e-6f, 0.005f);

            Run("wait 1");
            // After a second the shake has ended, and the camera must stay fixed while the
            // aircraft is at rest.
            Vector3 still = look.localPosition;
            Run("wait 0.1");
            Assert.Equal(still, look.localPosition);

            Speed(aircraft, 20);
            Run("wait 0.1");
            Assert.NotEqual(still, look.localPosition);
            // Ground rumble at 20 m/s must move the camera by a smaller bound, 0.005 × 40 / 250 =
            // 0.0008.
            Assert.InRange((look.localPosition - origin).magnitude, 1e-6f, 0.005f * 40 / 250);
        }

        [Fact]
        public void GroundHandlingPushbackMovesTheAircraftBack()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Gate);
            Vector3 gate = aircraft.transform.position;

            Run("call TouchHandler TogglePushback", "wait 3");
            Assert.Equal("ON", Obj("pushback_text").GetComponent<UnityEngine.UI.Text>().text);
            // The dot product with forward is the distance moved along the nose. After 3 s it must
            // be more than 0.5 m backwards.
            Assert.True(Vector3.Dot(aircraft.transform.position - gate, aircraft.transform.forward) < -0.5f);
            Run("wait 37");
            // After 40 s in all, the backward speed has settled near 4 knots, about 2.06 m/s.
            Assert.InRange(-aircraft.transform.InverseTransformDirection(aircraft.airplane_rb.velocity).z, 1.9f, 2.2f);
            AssertNoException();
        }

        [Fact]
        public void PushbackIsRefusedAtOrAbove4MetresPerSecondButTheLabelRefreshes()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Gate);
            // At 5 m/s the aircraft is at or above the 4 m/s limit in the test name. The short
            // wait lets the velocity take effect before the toggle.
            Speed(aircraft, 5);
            Run("wait 0.05", "call TouchHandler TogglePushback");
            Assert.False(aircraft.isPushBackActive());
            Assert.Equal("OFF", Obj("pushback_text").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void GroundBrakesSlowTheAircraft()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Gate);
            Speed(aircraft, 20);
            Run("call Aerodynamics Android_groundBrakeON", "wait 2");
            float braked = aircraft.airplane_rb.velocity.magnitude;
            // From 20 m/s, two seconds of ground brake must leave a speed between 10 and 17 m/s.
            Assert.InRange(braked, 10f, 17f);

            Run("call Aerodynamics Android_groundBrakeOFF", "wait 1");
            // Once the brake is released, the speed may fall by no more than 0.5 m/s in one
            // second.
            Assert.InRange(aircraft.airplane_rb.velocity.magnitude, braked - 0.5f, braked);

            braked = aircraft.airplane_rb.velocity.magnitude;
            Run("call TouchHandler ApplyBrake", "wait 0.05");
            // ApplyBrake must cut more than 0.5 m/s within 0.05 s.
            Assert.True(aircraft.airplane_rb.velocity.magnitude < braked - 0.5f);
        }

        [Fact]
        public void FloatingOriginShiftsTheWorldFarFromTheAirport()
        {
            Aerodynamics aircraft = Fly("SceneDubai", StartMode.Air);
            // When the Dubai scene starts in the air, terrain and movable airport objects are
            // shifted by this vector. The static airport objects are removed.
            Vector3 shift = new Vector3(5795, 0, -7000);

            Assert.Equal(shift, Obj("TERRAIN").transform.position);
            Assert.Equal(shift, Obj("Airport Objects").transform.position);
            Assert.Null(Obj("Airport Objects Static"));
            // Only the horizontal distance is checked: the aircraft must be within 100 m of the
            // world origin.
            Assert.InRange(new Vector2(aircraft.transform.position.x, aircraft.transform.position.z).magnitude, 0f, 100f);
            AssertNoException();
        }

        [Fact]
        public void FloatingOriginRestoresNearTheStaticAirportAtTheNextCheck()
        {
            Aerodynamics aircraft = Fly("SceneDubai", StartMode.Air);
            // This position is in the shifted frame. Subtracting the shift gives (-2295, 600,
            // 2800) in the unshifted world.
            aircraft.transform.position = new Vector3(3500, 600, -4200);

            // Three seconds is too early for the next origin check, so the world is still shifted.
            Run("wait 3");
            Assert.Equal(new Vector3(5795, 0, -7000), Obj("TERRAIN").transform.position);

            Run("wait 2");
            Assert.Equal(Vector3.zero, Obj("TERRAIN").transform.position);
            Assert.Equal(Vector3.zero, Obj("Airport Objects").transform.position);
            Assert.NotNull(Obj("Airport Objects Static"));
            // A 500 m tolerance allows for the aircraft flying on during the wait around the
            // shifted-back position.
            Assert.InRange(aircraft.transform.position.x, -2295f - 500, -2295f + 500);
            Assert.InRange(aircraft.transform.position.z, 2800f - 500, 2800f + 500);
        }

        [Fact]
        public void SceneNavigationTapToStartThenReturnToMenu()
        {
            Fly("SceneAthens", StartMode.Air);
            // The simulation is frozen before TapToStart so the test can check that it resumes
            // time. The accelerometer must read zero before calibration.
            Time.timeScale = 0;
            Assert.Equal(Vector3.zero, MyUtils.getAccelerometer(Input.acceleration));

            Run("call TouchHandler TapToStart");
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Obj("CanvasHUD").GetComponent<Canvas>().enabled);
            // TapToStart also calibrates the accelerometer, so the current pose reads as flat.
            Assert.Equal(new Vector3(0, 0, -1), MyUtils.getAccelerometer(Input.acceleration));

            Run("call Init ReturnToMenu", "wait 0.02");
            Assert.Equal("SceneStartMenu", SceneManager.GetActiveScene().name);
            AssertNoException();
        }

        [Fact]
        public void RestartQuitAndLoadStartMenuChangeTheScene()
        {
            Fly("SceneAthens", StartMode.Air);
            Run("call TouchHandler restartScene", "wait 0.02");
            Assert.Equal("SceneAthens", SceneManager.GetActiveScene().name);
            // Right after the reload, the new Init has not finished its setup.
            Assert.False(Find<Init>().INIT_COMPLETED);

            Run("call Init loadStartMenu", "wait 0.02");
            Assert.Equal("SceneStartMenu", SceneManager.GetActiveScene().name);

            Run("load SceneAthens", "call TouchHandler quitToMenu", "wait 0.02");
            Assert.Equal("SceneStartMenu", SceneManager.GetActiveScene().name);
        }
    }
}
