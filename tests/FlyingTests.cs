/*
 * Drives the flight scenes through the Game base class. Each test loads an airport with Fly, then
 * flies the aircraft with typed commands sent through Run (engine start, sliders, stick, touch,
 * tilt, call and wait). It then checks Aerodynamics and AutoPilot state, UI labels and the last
 * voice clip. Place sets the aircraft's height, speed and nose attitude in the middle of a test,
 * so a case can be reached without flying to it, and Touchdown builds on Place to meet the runway
 * at a chosen sink rate. xUnit builds a new instance for each test, so settings and PlayerPrefs
 * reset once per test and are carried from pass to pass inside a loop.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FlyingTests : Game
    {
        /// <summary>
        /// Feet per metre. Heights given in feet are divided by it because transform positions are
        /// in metres, e.g. 450 / Ft ≈ 137.2 m.
        /// </summary>
        const float Ft = 3.28f;
        /// <summary>
        /// Both are read once, when the class is first used. Ground is the Athens gate start height
        /// in metres. Elevation is the Athens field elevation in feet, added to a height above the
        /// airport before converting to metres.
        /// </summary>
        static readonly float Ground = GlobalSettings.LGAV.GateStartPosition.y, Elevation = GlobalSettings.LGAV.elevationFeet;

        /// <summary>
        /// Keeps x and z, sets y as an absolute height, clears any spin and aims the whole speed
        /// along the nose. In Unity a positive Euler x tips the nose below the horizon, so the
        /// velocity gains a descent: at 77 m/s and 2°, about 77 × sin 2° ≈ 2.7 m/s downward. The
        /// heading is the airport's air-start heading.
        /// </summary>
        static void Place(Aerodynamics a, float y, float speed, float noseDown = 0)
        {
            a.transform.rotation = Quaternion.Euler(noseDown, GlobalSettings.LGAV.AirStartRotation, 0);
            a.transform.position = new Vector3(a.transform.position.x, y, a.transform.position.z);
            a.airplane_rb.angularVelocity = Vector3.zero;
            a.airplane_rb.velocity = a.transform.forward * speed;
        }

        // One physics step of gravity (0.196 m/s) makes the sink rate of the last airborne sample.
        void Touchdown(Aerodynamics a, float sink)
        {
            // The start height grows with sink: 0.1 m plus 0.03 × sink, so 0.73 m/s starts at
            // Ground + 0.122. The one-second wait lets the aircraft land and be rated.
            Place(a, Ground + 0.1f + 0.03f * sink, 40);
            a.airplane_rb.velocity += -Vector3.up * (sink - 0.1962f);
            Run("wait 1");
        }

        /// <summary>
        /// Text of the UI label on the named object.
        /// </summary>
        static string Label(string name) => Obj(name).GetComponent<Text>().text;

        /// <summary>
        /// Name of the clip currently set on the helper object's audio source, which the callout
        /// tests use to tell which voice was chosen.
        /// </summary>
        static string Voice() => Obj("HELPER_OBJECT").GetComponent<AudioSource>().clip.name;

        [Fact]
        public void Flying_StickSteersOnTheGroundThenLiftsOffClimbsBanksAndTurns()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.Gate);
            // With the stick held to one side, both front wheels are expected at a 30° steer angle
            // and the aircraft rolling faster than 5 kt.
            Run("call ENG_handler FORCE_ENGINE_START", "slide ThrustSlider 1", "stick \"Fixed Joystick Left\" 300 250", "wait 1");
            Assert.Equal(30, Obj("wheel_leftF").GetComponent<WheelCollider>().steerAngle);
            Assert.Equal(30, Obj("wheel_rightF").GetComponent<WheelCollider>().steerAngle);
            Assert.True(a.getForwardSpeedKnots() > 5);

            // After 12 more seconds of full-thrust roll and then 8 seconds of pull, the aircraft
            // must be off the ground, above 105 kt and above 380 ft.
            Run("wait 12", "stick \"Fixed Joystick Left\" 250 200", "wait 8");
            Assert.False(a.isPlaneTouchingGround());
            Assert.True(a.getForwardSpeedKnots() > 105);
            Assert.True(a.getAltitudeFeet() > 380);

            // The heading is sampled after 5 seconds of stick to the side, so the next 3 seconds
            // must show roll above 8° and the heading rising by more than 1°.
            Run("stick \"Fixed Joystick Left\" 350 250", "wait 5");
            float heading = a.getheadingDegrees();
            Run("wait 3");
            Assert.True(a.RollAngleDegrees > 8);
            Assert.True(a.getheadingDegrees() > heading + 1);
            // Euler angles come back in the range 0–360, so 327–333 is the left aileron at about
            // −30°.
            Assert.InRange(Obj("aileronL-parent").transform.localRotation.eulerAngles.x, 327, 333);
            AssertNoException();
        }

        [Fact]
        public void AGateStartNudgedNoseUpSettlesLevelAndTakesOff()
        {
            Aerodynamics a = Fly("SceneManchester", StartMode.Gate);
            // The gate start must begin within 1° of level. The two tests cover both sides of the
            // 0/360 wrap.
            Assert.True(a.transform.eulerAngles.x < 1 || a.transform.eulerAngles.x > 359);

            // Flaps 2 and full thrust, 28 seconds of roll, then a pull for 10 seconds. The
            // aircraft must end more than 300 ft above Manchester's elevation.
            Run("call ENG_handler FORCE_ENGINE_START", "slide FlapSlider 2", "slide ThrustSlider 1", "wait 28", "stick \"Fixed Joystick Left\" 250 200", "wait 10");
            Assert.True(a.getAltitudeFeet() > GlobalSettings.EGCC.elevationFeet + 300);
            AssertNoException();
        }

        [Fact]
        public void StickPitchSignFollowsTheInvertedPitchSetting()
        {
            foreach (bool inverted in new[] { true, false })
            {
                // The scene is reloaded after each change, so every pass reads the setting fresh.
                // The same stick input must give +0.125 pitch when inverted and −0.125 when not.
                GlobalSettings.INVERTED_PITCH = inverted;
                Aerodynamics a = Fly("SceneAthens", StartMode.Air);
                Run("stick \"Fixed Joystick Left\" 250 300", "wait 0.1");
                Assert.Equal(inverted ? 0.125f : -0.125f, a.PitchInput, 0.001f);
            }
        }

        [Fact]
        public void TiltControlsReadLevelUntilTapToStartCalibratesTheHeldPose()
        {
            GlobalSettings.TILT_CONTROLS_ENABLED = true;
            Aerodynamics a = Fly("SceneAthens", StartMode.Air);
            // The base class zeroes the calibration matrix, so even a tilted pose reads exactly 0
            // pitch before the tap.
            Run("tilt 0 0.5 -0.866", "wait 0.1");
            Assert.Equal(0f, a.PitchInput);
            // TapToStart takes the pose held at that moment as level, so pitch still reads about 0
            // right after it.
            Run("call TouchHandler TapToStart", "wait 0.1");
            Assert.Equal(0f, a.PitchInput, 0.001f);
            // Lying flat is now away from the calibrated pose and gives −0.4375 pitch.
            Run("tilt 0 0 -1", "wait 0.1");
            Assert.Equal(-0.4375f, a.PitchInput, 0.001f);
            // Adding a sideways tilt gives 0.08 roll after 0.5 s, with the left aileron at about
            // −15° (342–348).
            Run("tilt 0.5 0.5 -0.707", "wait 0.5");
            Assert.Equal(0.08f, a.RollInput, 0.001f);
            Assert.InRange(Obj("aileronL-parent").transform.localRotation.eulerAngles.x, 342, 348);
        }

        [Fact]
        public void AutopilotAndAutoThrust_HoldSpeedHeadingAltitudeAndDisengageBelow500Ft()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.Air);
            AutoPilot ap = Find<AutoPilot>();
            // Each switch toggles on touch plus release. After 10 seconds the aircraft must hold
            // setSPD within 3 kt, an altitude between 2100 ft and setALT, and a heading between
            // 35° and setHDG.
            Run("touch SW_SPD", "release", "touch SW_AP", "release", "wait 10");
            Assert.True(ap.isAutopilotOn && ap.isAutoThrustOn);
            Assert.Equal(ap.setSPD, a.getForwardSpeedKnots(), 3f);
            Assert.InRange(a.getAltitudeFeet(), 2100, ap.setALT);
            Assert.InRange(a.getheadingDegrees(), 35, ap.setHDG);

            // Forced to 450 ft at 90 m/s. Below 500 ft both modes must drop, including
            // Aerodynamics' own autopilot flag, and both switch labels must go blank.
            Place(a, 450 / Ft, 90);
            Run("wait 0.1");
            Assert.False(ap.isAutopilotOn || ap.isAutoThrustOn || a.isAutoPilotOn);
            Assert.Equal("", Label("SW_AP"));
            Assert.Equal("", Label("SW_SPD"));
            AssertNoException();
        }

        [Fact]
        public void AutopilotEngagesOnlyAbove500FtButSwitchesOffByHandAtAnyHeight()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.Air);
            AutoPilot ap = Find<AutoPilot>();
            // At 450 ft, pressing both switches must leave both modes off.
            Place(a, 450 / Ft, 90);
            Run("touch SW_AP", "release", "touch SW_SPD", "release");
            Assert.False(ap.isAutopilotOn || ap.isAutoThrustOn);

            // At 1800 ft one press engages the autopilot and a second press disengages it.
            Place(a, 1800 / Ft, 90);
            Run("touch SW_AP", "release");
            Assert.True(ap.isAutopilotOn);
            Run("touch SW_AP", "release");
            Assert.False(ap.isAutopilotOn);

            // Engaged at 1800 ft, then moved to 450 ft and toggled by a direct call, which must
            // turn it off even below 500 ft.
            Run("touch SW_AP", "release");
            Place(a, 450 / Ft, 90);
            Run("call AutoPilot toggleAutoPilot");
            Assert.False(ap.isAutopilotOn || a.isAutoPilotOn);
        }

        [Fact]
        public void AutoThrustSetsThrustByTheSpeedGapAndKeepsFullThrustWhenFarBelow()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.Air);
            AutoPilot ap = Find<AutoPilot>();
            // Only auto thrust is on. With the target 20 kt above current speed, a slider at 1
            // reads full thrust, and a slider at 0.5 then reads 0.95.
            Run("touch SW_SPD", "release");
            ap.setSPD = a.getForwardSpeedKnots() + 20;
            Run("slide ThrustSlider 1", "wait 0.1");
            Assert.Equal(1f, a.getThrust01());
            Run("slide ThrustSlider 0.5", "wait 0.1");
            Assert.Equal(0.95f, a.getThrust01(), 0.001f);

            // Target 1 kt above speed: thrust is the gap / 2, about 0.5. Target 8 kt below: the
            // gap / 50, about 0.16. Target 20 kt below: 0.1.
            ap.setSPD = a.getForwardSpeedKnots() + 1;
            Run("wait 0.1");
            Assert.Equal((ap.setSPD - a.getForwardSpeedKnots()) / 2, a.getThrust01(), 0.001f);
            ap.setSPD = a.getForwardSpeedKnots() - 8;
            Run("wait 0.1");
            Assert.Equal((a.getForwardSpeedKnots() - ap.setSPD) / 50, a.getThrust01(), 0.001f);
            ap.setSPD = a.getForwardSpeedKnots() - 20;
            Run("wait 0.1");
            Assert.Equal(0.1f, a.getThrust01(), 0.001f);
        }

        [Fact]
        public void AutopilotBanksTheShorterWayUpTo18DegreesAndPitchesUpTo10()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.Air);
            AutoPilot ap = Find<AutoPilot>();
            // Only the autopilot is on. The expected roll input is 0.01 × |roll − target bank| /
            // 8, signed toward the target. The expected pitch input is 0.01 × |pitch − target
            // pitch|, with the sign shown in each assertion.
            Run("touch SW_AP", "release");
            // A target of 200° expects a +18° bank target and a 10° pitch target. A target of 350°
            // expects −18°.
            ap.setHDG = 200;
            Run("wait 0.05");
            Assert.Equal(0.01f * Mathf.Abs(a.RollAngleDegrees - 18) / 8, a.RollInput, 0.001f);
            Assert.Equal(-0.01f * Mathf.Abs(a.PitchAngleDegrees - 10), a.PitchInput, 0.001f);

            ap.setHDG = 350;
            Run("wait 0.05");
            Assert.Equal(-0.01f * Mathf.Abs(a.RollAngleDegrees + 18) / 8, a.RollInput, 0.001f);

            // A 10° heading gap expects a bank target of only 10°. Being 230 ft above setALT
            // expects a pitch target of −5°.
            ap.setHDG = a.getheadingDegrees() + 10;
            ap.setALT = a.getAltitudeFeet() - 230;
            Run("wait 0.05");
            Assert.Equal(0.01f * Mathf.Abs(a.RollAngleDegrees - 10) / 8, a.RollInput, 0.001f);
            Assert.Equal(0.01f * Mathf.Abs(a.PitchAngleDegrees + 5), a.PitchInput, 0.001f);

            // From 350° to 10° the shorter way is 20° to the right across north, so a +18° bank is
            // expected rather than a left turn of 340°.
            a.transform.rotation = Quaternion.Euler(0, 350, 0);
            ap.setHDG = 10;
            Run("wait 0.05");
            Assert.Equal(0.01f * Mathf.Abs(a.RollAngleDegrees - 18) / 8, a.RollInput, 0.001f);
        }

        [Fact]
        public void FcuSwipe_SetsSpeedHeadingAltitudeAndHighlightsWhileTouched()
        {
            Fly("SceneAthens", StartMode.Air);
            Run("wait 3");
            AutoPilot ap = Find<AutoPilot>();
            Text speed = Obj("FCU_SPD").GetComponent<Text>();
            // Touching the speed window turns it red. The zero drag holds still before release. A
            // 350 drag must end at 172, with the label reading 172 in yellow.
            Run("touch FCU_SPD");
            Assert.Equal(Color.red, speed.color);
            Run("drag 350 0", "drag 0 0", "release");
            Assert.Equal(172, ap.setSPD);
            Assert.Equal("172", speed.text);
            Assert.Equal(Color.yellow, speed.color);

            // A −450 drag on heading must give 149, and a +1000 drag on altitude must give 2800.
            // Both labels follow their values.
            Run("touch FCU_HDG", "drag -450 0", "release", "touch FCU_ALT", "drag 1000 0", "release");
            Assert.Equal(149, ap.setHDG);
            Assert.Equal("149", Label("FCU_HDG"));
            Assert.Equal(2800, ap.setALT);
            Assert.Equal("2800", Label("FCU_ALT"));
            AssertNoException();
        }

        [Fact]
        public void FcuSwipeChecksSpeedAndAltitudeLimitsBeforeTheStepAndWrapsHeading()
        {
            Fly("SceneAthens", StartMode.Air, AircraftType.B737);
            Run("wait 3");
            AutoPilot ap = Find<AutoPilot>();
            // For the B737, huge drags must stop speed at 320 (label then white) and at 120.
            // Heading wraps: +99000 gives 10 and −9000 gives 350. Altitude stops at 42700 and 700.
            Run("touch FCU_SPD", "drag 52500 0", "drag 0 0", "release");
            Assert.Equal(320, ap.setSPD);
            Assert.Equal(Color.white, Obj("FCU_SPD").GetComponent<Text>().color);
            Run("touch FCU_SPD", "drag -70000 0", "drag 0 0", "release");
            Assert.Equal(120, ap.setSPD);
            Assert.Equal("120", Label("FCU_SPD"));

            Run("touch FCU_HDG", "drag 99000 0", "release");
            Assert.Equal(10, ap.setHDG);
            Assert.Equal("10", Label("FCU_HDG"));
            Run("touch FCU_HDG", "drag -9000 0", "release");
            Assert.Equal(350, ap.setHDG);

            Run("touch FCU_ALT", "drag 400000 0", "drag 0 0", "release");
            Assert.Equal(42700, ap.setALT);
            Run("touch FCU_ALT", "drag -420000 0", "drag 0 0", "release");
            Assert.Equal(700, ap.setALT);
            Assert.Equal("700", Label("FCU_ALT"));
        }

        [Fact]
        public void FlightStateAndTouchdown_LandingInhibThenReverseThrustVibrationShakeAndSpoilers()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.Air);
            // Gear down, then 800 ft at 80 m/s must show LANDING INHIB.
            Run("touch LDG_GEAR_LEVER", "release");
            Place(a, 800 / Ft, 80);
            Run("wait 0.1");
            Assert.Equal("LANDING INHIB", Label("flightState"));

            // On the ground at 70 m/s the test expects reverse thrust, a vibration line in the log
            // the base class captures from the error stream, camera shake, a spoiler angle of
            // 10–39°, and a cleared state label.
            Place(a, Ground, 70);
            Run("wait 1");
            Assert.True(a.reverseThrust);
            Assert.Contains("Handheld.Vibrate", log.ToString());
            Assert.True(Find<cameraScript>().shakeDuration > 0);
            Assert.InRange(Obj("a3brakel1-parent").transform.localRotation.eulerAngles.x, 10, 39);
            Assert.Equal("", Label("flightState"));
            AssertNoException();
        }

        [Fact]
        public void LandingChallenge_AdvisesTheApproachAndRatesAPerfectTouchdown()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.LandingChallenge);
            // 1000 ft at 77 m/s and 2° nose down (about 2.7 m/s descent) must rate both speed and
            // descent as good. Level at 90 m/s, after 5 seconds, both read as too fast and too
            // slow a descent.
            Place(a, 1000 / Ft, 77, 2);
            Run("wait 0.1");
            Assert.Equal("Your approach speed is good.", Label("Text_forwardVelocity"));
            Assert.StartsWith("Your descent rate is good", Label("Text_verticalVelocity"));
            Place(a, 1000 / Ft, 90);
            Run("wait 5");
            Assert.Equal("Your approach speed is high. Decrease speed.", Label("Text_forwardVelocity"));
            Assert.Equal("You are descending too slow.", Label("Text_verticalVelocity"));

            // A 0.73 m/s sink must rate PERFECT and save 5 stars under the LGAV key.
            Touchdown(a, 0.73f);
            Assert.StartsWith("PERFECT LANDING", Label("Text_landingRating"));
            Assert.Equal(5, PlayerPrefs.GetInt("LGAV_LandingRatingStars"));
            AssertNoException();
        }

        [Fact]
        public void LandingRatingBandsAndOnlyABetterRatingIsSaved()
        {
            // PlayerPrefs are cleared only once per test, so the best rating carries across
            // passes. GOOD saves 3, GREAT raises it to 4, and BAD and VERY BAD leave it at 4. The
            // sinks mark the bands: 1.49 GREAT, 2.25 GOOD, 3.01 BAD, 3.07 VERY BAD.
            foreach ((float sink, string rating, int best) in new[] { (2.25f, "GOOD", 3), (1.49f, "GREAT", 4), (3.01f, "BAD", 4), (3.07f, "VERY BAD", 4) })
            {
                Aerodynamics a = Fly("SceneAthens", StartMode.LandingChallenge);
                Run("wait 5");
                Touchdown(a, sink);
                Assert.StartsWith(rating + " LANDING", Label("Text_landingRating"));
                Assert.Equal(best, PlayerPrefs.GetInt("LGAV_LandingRatingStars"));
            }
        }

        [Fact]
        public void Callouts_GpwsCallsTheHeightAboveTheAirportAndLocksOthersOut()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.Air);
            Run("touch LDG_GEAR_LEVER", "release");
            // With gear down, 400 ft above the airport must call gpws400. Moving to 300 ft 0.05 s
            // later still shows gpws400, so the next call is locked out. Climbing to 1200 ft and
            // waiting 1.4 s lets gpws300 play.
            Place(a, (Elevation + 400) / Ft, 70);
            Run("wait 0.05");
            Assert.Equal("gpws400", Voice());
            Place(a, (Elevation + 300) / Ft, 70);
            Run("wait 0.05");
            Assert.Equal("gpws400", Voice());
            Place(a, 1200 / Ft, 70);
            Run("wait 1.4");
            Place(a, (Elevation + 300) / Ft, 70);
            Run("wait 0.05");
            Assert.Equal("gpws300", Voice());
            AssertNoException();
        }

        [Fact]
        public void GpwsCallsEachHeightWindowAndMinimumsAt250()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.Air);
            Run("touch LDG_GEAR_LEVER", "release");
            // Each height is set 3 ft above its mark, and 250 ft calls MINIMUMS. Climbing back to
            // 1200 ft and waiting 1.5 s between heights frees the next call.
            foreach ((int height, string clip) in new[] { (500, "gpws500"), (250, "MINIMUMS"), (200, "gpws200"), (100, "gpws100"), (50, "gpws50"), (40, "gpws40"), (20, "gpws20") })
            {
                Place(a, (Elevation + height + 3) / Ft, 70);
                Run("wait 0.05");
                Assert.Equal(clip, Voice());
                Place(a, 1200 / Ft, 70);
                Run("wait 1.5");
            }
        }

        [Fact]
        public void TooLowGearAndV1CalloutsLockEachOtherOutForFiveSeconds()
        {
            Aerodynamics a = Fly("SceneAthens", StartMode.Air);
            // Gear up, 550 ft, 3° nose down at 90 m/s (about 4.7 m/s descent) must call
            // TOOLOW_GEAR.
            Place(a, 550 / Ft, 90, 3);
            Run("wait 0.1");
            Assert.Equal("TOOLOW_GEAR", Voice());

            Run("touch LDG_GEAR_LEVER", "release");
            // 122.5 kt becomes about 63 m/s using 1.9439 kt per m/s. Within the first 0.1 s V1 is
            // still blocked by the earlier callout. After 5 seconds the same run plays V1.
            Place(a, Ground, 122.5f / 1.9439f);
            Run("wait 0.1");
            Assert.Equal("TOOLOW_GEAR", Voice());
            Run("wait 5");
            Place(a, Ground, 122.5f / 1.9439f);
            Run("wait 0.1");
            Assert.Equal("V1", Voice());
        }
    }
}
