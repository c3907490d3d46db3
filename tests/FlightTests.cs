/*
 * xUnit checks of the flight model, cockpit controls and displays, run through the Game base
 * class. Each test loads a scene, start mode and aircraft type with Fly, or with Air, which adds a
 * one-second wait. It then drives the cockpit with text commands passed to Run ('wait', 'touch',
 * 'release', 'slide', 'stick', 'call', 'show'). Assertions read aircraft state, components got
 * with Find, named objects got with Obj, their local positions and Euler angles, UI text and
 * colour, and audio clips, volume and pitch. Timed behaviour is checked with waits placed around
 * its marks: the 30 s engine start, the 13 s gear lock and the 8 s flap-sound gap.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FlightTests : Game
    {
        /// <summary>
        /// Keeps what follows the first name.Length + 2 characters of the 'show' reply, which the
        /// tests compare as a quoted text and a colour word, such as "Gear: Down" green.
        /// </summary>
        string Show(string name) => Run("show " + name).Substring(name.Length + 2);
        static AudioSource Sound(string name) => Obj(name).GetComponent<AudioSource>();
        static Vector3 Local(string name) => Obj(name).transform.localPosition;
        /// <summary>
        /// Local Euler angles come back wrapped into 0..360, so a turn of -30° reads 330, not -30.
        /// </summary>
        static Vector3 Turn(string name) => Obj(name).transform.localRotation.eulerAngles;

        /// <summary>
        /// The defaults give an air start in the Athens scene, and one more second passes after
        /// Fly, so every reading taken after Air is one second into the flight.
        /// </summary>
        Aerodynamics Air(AircraftType type = AircraftType.A320, string scene = "SceneAthens", StartMode mode = StartMode.Air)
        {
            Aerodynamics aircraft = Fly(scene, mode, type);
            Run("wait 1");
            return aircraft;
        }

        /// <summary>
        /// With a third integer, Assert.Equal rounds both values to that many decimals before
        /// comparing, so the heading check with 0 passes for 290.6 but not for 290.4. At the gate
        /// both types have engines off and gear down, but only the second type has its battery on
        /// and the monitor canvas present.
        /// </summary>
        [Fact]
        public void GateStartCompletesOnTheGroundWithEnginesOffAndGearDown()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Gate);
            Assert.Equal(GlobalSettings.LGAV.GateStartPosition.x, aircraft.transform.position.x, 1);
            Assert.True(aircraft.isPlaneTouchingGround());
            Assert.False(Find<ENG_handler>().ENG);
            Assert.True(Find<LandingGear>().isGearDown());
            Assert.False(Find<Avionics>().isBAT_On());
            Assert.Null(Obj("Canvas_Monitors"));

            aircraft = Fly("SceneFrankfurt", StartMode.Gate, AircraftType.B737);
            Assert.Equal(GlobalSettings.EDDF.GateStartPosition.z, aircraft.transform.position.z, 1);
            Assert.Equal(291, aircraft.getheadingDegrees(), 0);
            Assert.True(aircraft.isPlaneTouchingGround());
            Assert.False(Find<ENG_handler>().ENG);
            Assert.True(Obj("LDG_GEAR_GREEN").activeSelf);
            Assert.True(Find<Avionics>().isBAT_On());
            Assert.NotNull(Obj("Canvas_Monitors"));
            AssertNoException();
        }

        [Fact]
        public void AirStartFliesFromTheAirStartPointWithEngineRunningAndGearUp()
        {
            // The asserted speed of 88–90 is about 171–175 knots by the 1.9439 factor used in the
            // last test. One second at that speed covers roughly 89 units, inside the 100 allowed
            // from the air-start point, while the altitude must still round to the start height.
            Aerodynamics aircraft = Air(AircraftType.A320, "SceneManchester", StartMode.LandingChallenge);
            Vector3 start = GlobalSettings.EGCC.AirStartPosition;
            Assert.True(Vector3.Distance(start, aircraft.transform.position) < 100);
            Assert.Equal(start.y, aircraft.transform.position.y, 0);
            Assert.Equal(230, aircraft.getheadingDegrees(), 1);
            Assert.InRange(aircraft.airplane_rb.velocity.magnitude, 88, 90);
            Assert.False(aircraft.isPlaneTouchingGround());
            Assert.False(Find<LandingGear>().isGearDown());
            Assert.True(Find<ENG_handler>().ENG);
            Assert.Equal(0.24f, aircraft.getThrust01(), 3);
            Assert.True(Find<Avionics>().isBAT_On());
            AssertNoException();
        }

        [Fact]
        public void BatterySwitchSetsLabelsMonitorsAndFcu()
        {
            Fly("SceneAthens", StartMode.Gate);
            TouchHandler touch = Find<TouchHandler>();
            // Private reads TouchHandler's FCU_SPD field, which is null while the battery is off
            // and set once it comes on.
            Assert.Null(Private<Text>(touch, "FCU_SPD"));

            Run("call Avionics TriggerBAT1");
            Assert.True(Find<Avionics>().isBAT_On());
            Assert.Equal("\"\" white", Show("BAT1"));
            Assert.NotNull(Obj("Canvas_Monitors"));
            Assert.NotNull(Private<Text>(touch, "FCU_SPD"));

            // A second TriggerBAT1 turns the battery back off: the BAT2 label then starts with OFF
            // and the monitor canvas goes.
            Run("call Avionics TriggerBAT1");
            Assert.StartsWith("\"OFF\"", Show("BAT2"));
            Assert.Null(Obj("Canvas_Monitors"));
            AssertNoException();
        }

        [Fact]
        public void EngineStartRunsAfterThirtySecondsAndStopZeroesThrust()
        {
            Aerodynamics aircraft = Fly("SceneAthens", StartMode.Gate);
            ENG_handler eng = Find<ENG_handler>();
            // Input from the thrust slider before the engine runs leaves thrust at 0.
            Run("slide ThrustSlider 0.5");
            Assert.Equal(0, aircraft.getThrust01());

            // Two seconds after the toggle the spool-up readings have risen but ENG is still
            // false; the further 29 s bring the total to 31 s, past the 30 s start.
            Run("touch engStartSel", "release", "wait 2");
            Assert.True(eng.EPR > 1 && eng.EGT > 1 && eng.N1 > 0.5f);
            Assert.False(eng.ENG);
            Assert.Equal(330, Turn("engStartSel").x, 1);
            Run("wait 29");
            Assert.True(eng.ENG);
            Run("slide ThrustSlider 0.8");
            Assert.Equal(0.8f, aircraft.getThrust01(), 3);

            // A toggle while the engine runs stops it at once: EPR and thrust drop to 0 and the
            // selector returns to 0°.
            Run("touch engStartSel", "release");
            Assert.False(eng.ENG);
            Assert.Equal(0, eng.EPR);
            Assert.Equal(0, aircraft.getThrust01());
            Assert.Equal(0, Turn("engStartSel").x, 1);

            // The first 30 s wait lets the selector take another toggle. FORCE_ENGINE_SHUT then
            // cuts that start at 25 s, before its 30 s end, and 10 s later, 35 s after the toggle,
            // ENG is still false and the engine sound is silent.
            Run("wait 30", "touch engStartSel", "release", "wait 25", "call ENG_handler FORCE_ENGINE_SHUT", "wait 10");
            Assert.False(eng.ENG);
            Assert.Equal(0, eng.EPR);
            Assert.Equal(0, Sound("ENG").volume);
            AssertNoException();
        }

        /// <summary>
        /// The aircraft is put back at the gate and stopped, so the toggle is accepted, unlike at
        /// air-start speed in the next test; since the engine is running, this first toggle shuts
        /// it down.
        /// </summary>
        [Fact]
        public void EngineStopAfterAnAirStartFollowsTheRunningEngine()
        {
            Aerodynamics aircraft = Air(AircraftType.A320, "SceneManchester");
            aircraft.transform.position = GlobalSettings.EGCC.GateStartPosition;
            aircraft.airplane_rb.velocity = Vector3.zero;
            Run("wait 1", "touch engStartSel", "release");
            Assert.False(Find<ENG_handler>().ENG);
            Assert.Equal(0, aircraft.getThrust01());
            Assert.Equal(0, Turn("engStartSel").x, 1);

            // 31 s clears the 30 s window, so this toggle starts the engine again. isEngineOn is
            // true at once, well before the 30 s start could finish.
            Run("wait 31", "touch engStartSel", "release");
            Assert.True(Find<Throttle>().isEngineOn());
            Assert.Equal(330, Turn("engStartSel").x, 1);
        }

        [Fact]
        public void EngineStartSelectorIgnoresASecondToggleWithinThirtySecondsAndSpeedAboveTenKnots()
        {
            Fly("SceneAthens", StartMode.Gate);
            // The toggle one second after the first is ignored, so the selector stays on at 330.
            Run("touch engStartSel", "release", "wait 1", "touch engStartSel", "release");
            Assert.True(Find<Throttle>().isEngineOn());
            Assert.Equal(330, Turn("engStartSel").x, 1);

            // At air-start speed, about 171 knots, the toggle is refused: isEngineOn stays false
            // and the running engine keeps its 0.24 thrust.
            Aerodynamics aircraft = Air();
            Run("touch engStartSel", "release");
            Assert.False(Find<Throttle>().isEngineOn());
            Assert.True(Find<ENG_handler>().ENG);
            Assert.Equal(0.24f, aircraft.getThrust01(), 3);
        }

        [Fact]
        public void ThrustSlidersAgreeAndSetLeverThrustAndEngineSound()
        {
            Aerodynamics aircraft = Air();
            // Each slider moves the other. 0.6 passes Mathf.Clamp unchanged, so the exact float
            // compare holds. The two lever positions fit z = 25 - 15·thrust: 25 - 9 = 16 at 0.6
            // and 25 - 15 = 10 at full.
            Run("slide ThrustSlider 0.6");
            Assert.Equal(0.6f, Obj("ThrustSlider2").GetComponent<Slider>().value);
            Assert.Equal(0.6f, aircraft.getThrust01(), 3);
            Assert.Equal(16, Local("throttleLever").z, 2);
            Run("wait 3");
            Assert.True(Sound("AudioSource_Max").volume > 0.9f);
            Assert.Equal(0.88f, Sound("AudioSource_Max").pitch, 2);

            Run("slide ThrustSlider2 1", "wait 2");
            Assert.Equal(1, Obj("ThrustSlider").GetComponent<Slider>().value);
            Assert.Equal(1, aircraft.getThrust01(), 3);
            Assert.Equal(10, Local("throttleLever").z, 2);
            Assert.True(Sound("AudioSource_Max").pitch > 0.99f);
            AssertNoException();
        }

        [Fact]
        public void FlapSliderSetsFlapsLeverWingFlapsSoundLiftAndDrag()
        {
            Aerodynamics aircraft = Air();
            // sink is the vertical speed before the flaps go down; a larger value one second later
            // means the descent has slowed or turned into a climb.
            float sink = aircraft.getVerticalVelocity();
            Run("slide FlapSlider 2");
            Assert.Equal(2, aircraft.getFlapsSetting());
            Assert.Equal(52, Local("flaps").z, 2);
            Assert.Equal(25, Turn("flaps").x, 1);
            Assert.Equal("Flaps", Sound("cockpit_sounds").clip.name);
            Run("wait 1");
            Assert.True(aircraft.airplane_rb.drag > 0.026f);
            Assert.True(Local("flaps-parent").z > 0.05f);
            Assert.True(aircraft.getVerticalVelocity() > sink);
            AssertNoException();
        }

        [Fact]
        public void FlapLeverUsesTheB737RangeAndFlapSoundWaitsEightSeconds()
        {
            Fly("SceneAthens", StartMode.Gate, AircraftType.B737);
            // This type's flap lever moves 4 units per setting: it is at 12 for setting 4 and at
            // -4 for setting 0, and (12 - (-4)) / 4 = 4.
            Run("slide FlapSlider 4");
            Assert.Equal(12, Local("flaps").z, 2);
            Assert.Equal("Flaps", Sound("cockpit_sounds").clip.name);
            Run("call Avionics TriggerBAT1", "slide FlapSlider 0");
            Assert.Equal(-4, Local("flaps").z, 2);
            Assert.Equal("Click", Sound("cockpit_sounds").clip.name);
            // Right after the battery toggle and the move to 0 the clip is Click, not Flaps. 'wait
            // 8.1' passes the eight-second gap after the first Flaps clip, so the next lever move
            // plays Flaps again.
            Run("wait 8.1", "slide FlapSlider 1");
            Assert.Equal("Flaps", Sound("cockpit_sounds").clip.name);
            AssertNoException();
        }

        [Fact]
        public void SpoilersRaiseAirBrakesAndDragAndCutLift()
        {
            Aerodynamics aircraft = Air();
            float sink = aircraft.getVerticalVelocity();
            // At full spoilers the drag reaches 0.06 and the vertical speed falls more than 0.1
            // below its value before.
            Run("slide SpoilersSlider 1", "wait 1");
            Assert.Equal(0.06f, aircraft.airplane_rb.drag, 3);
            Assert.True(Turn("a3brakel1-parent").x > 20);
            Assert.True(aircraft.getVerticalVelocity() < sink - 0.1f);
            AssertNoException();
        }

        /// <summary>
        /// On the first type the gear lever sits at y 42.5 when down and 48.5 when up. A toggle 5 s
        /// after lowering is refused; 5 + 8 = 13 s after lowering, the indicator turns green and
        /// the lever moves again. On the other type the red light shows for those 13 s, and then
        /// the green one replaces it.
        /// </summary>
        [Fact]
        public void GearLeverMovesGearWithAThirteenSecondLock()
        {
            Air();
            LandingGear gear = Find<LandingGear>();
            Run("touch LDG_GEAR_LEVER", "release");
            Assert.True(gear.isGearDown());
            Assert.Equal(42.5f, Local("LDG_GEAR_LEVER").y, 2);
            Assert.Equal("Gear", Sound("cockpit_sounds").clip.name);
            Assert.Equal("\"Gear: Down\" green", Show("Text_GearStatus"));
            Assert.Equal("\"▿▿▿\" red", Show("LDG_GEAR"));
            Run("wait 5", "touch LDG_GEAR_LEVER", "release");
            Assert.True(gear.isGearDown());
            Run("wait 8");
            Assert.Equal("\"▿▿▿\" green", Show("LDG_GEAR"));
            Run("touch LDG_GEAR_LEVER", "release");
            Assert.False(gear.isGearDown());
            Assert.Equal(48.5f, Local("LDG_GEAR_LEVER").y, 2);

            Air(AircraftType.B737);
            Run("touch LDG_GEAR_LEVER", "release");
            Assert.Equal(60.5f, Local("LDG_GEAR_LEVER").y, 2);
            Assert.True(Obj("LDG_GEAR_RED").activeSelf);
            Assert.Null(Obj("LDG_GEAR_GREEN"));
            Run("wait 13");
            Assert.True(Obj("LDG_GEAR_GREEN").activeSelf);
            Assert.Null(Obj("LDG_GEAR_RED"));
            AssertNoException();
        }

        /// <summary>
        /// On the ground the touch is refused: the gear stays down, the lever stays at 42.5 and
        /// lGear_Touch_Safety stays false.
        /// </summary>
        [Fact]
        public void GearLeverIsRefusedOnTheGround()
        {
            Fly("SceneAthens", StartMode.Gate);
            Run("touch LDG_GEAR_LEVER", "release");
            Assert.True(Find<LandingGear>().isGearDown());
            Assert.False(Find<LandingGear>().lGear_Touch_Safety);
            Assert.Equal(42.5f, Local("LDG_GEAR_LEVER").y, 2);
        }

        [Fact]
        public void CockpitDisplaysShowEngineHudHorizonAndRadar()
        {
            // These are readings one second into the air start. N1 reads 24.0%, matching the 0.24
            // thrust. The radar blip's local distance is the aircraft's distance from the origin
            // divided by 400, to one decimal, so 20000 units give 50.
            Aerodynamics aircraft = Air();
            Assert.Equal("\"10.0\" green", Show("EPR1"));
            Assert.Equal("\"150\" green", Show("EGT2"));
            Assert.Equal("\"24.0%\" green", Show("N1_1"));
            Assert.Equal("\"" + Mathf.Round(aircraft.getForwardSpeedKnots()) + "\" green", Show("HUD_speed"));
            Assert.Equal("\"" + Mathf.Round(aircraft.getAltitudeFeet()) + "\" white", Show("HUD_alt"));
            Assert.Equal("\"33°\" white", Show("HUD_hdg"));
            Assert.Equal("\"Thrust: 24%\" yellow", Show("Text_Thrust%"));
            Assert.Equal("\"LGAV\" white", Show("radar"));
            Assert.Equal(aircraft.transform.position.magnitude / 400, Local("radar").magnitude, 1);
            Assert.False(Obj("down").GetComponent<Image>().enabled);
            Assert.Equal("\"\" white", Show("parkingBrake"));

            Run("slide FlapSlider 1", "stick \"Fixed Joystick Left\" 350 150", "wait 1");
            Assert.StartsWith("\"Flaps: 25%\"", Show("Text_Flaps%"));
            Assert.True(Obj("down").GetComponent<Image>().enabled);
            Assert.Equal(180, Obj("down").transform.eulerAngles.z, 1);
            // With the horizon at y = 5 - 0.2·pitch, the check y < 4.9 needs a pitch above 0.5°; a
            // 2° pitch gives 4.6.
            Assert.Equal(5 - aircraft.getPitchAngleDegrees() * 0.2f, Local("horizon").y, 2);
            Assert.True(Local("horizon").y < 4.9f);
            Assert.True(Turn("horizon").z > 0.2f);
            Run("slide SpoilersSlider 0.5", "wait 0.05");
            Assert.StartsWith("\"SPEED BRK\"", Show("parkingBrake"));

            Run("wait 0.05");
            Assert.True(Local("radar").y > 0);
            aircraft.transform.rotation = Quaternion.Euler(0, 0, 0);
            Run("wait 0.05");
            Assert.True(Local("radar").y < 0);

            Air(AircraftType.B737);
            Assert.Equal("\"150\" white", Show("EGT1"));
            Assert.Equal(0.12f, Obj("737_N1_fill1").GetComponent<Image>().fillAmount, 3);
            Assert.Equal(0.14f, Obj("737_EGT_fill2").GetComponent<Image>().fillAmount, 2);
            AssertNoException();
        }

        /// <summary>
        /// 0.1 still shows as a green number while 0.099 shows as a red XX, so the switch lies
        /// between the two; with these values the thrust label reads Engines Off.
        /// </summary>
        [Fact]
        public void EngineDisplayShowsRedXXAtOrBelowPointOne()
        {
            Fly("SceneAthens", StartMode.Gate);
            ENG_handler eng = Find<ENG_handler>();
            eng.EPR = 0.1f;
            eng.EGT = 0.099f;
            eng.N1 = 0.099f;
            Run("wait 0.05");
            Assert.Equal("\"0.1\" green", Show("EPR2"));
            Assert.Equal("\"XX\" red", Show("EGT1"));
            Assert.Equal("\"XX\" red", Show("N1_2"));
            Assert.Equal("\"Engines Off\" red", Show("Text_Thrust%"));
        }

        /// <summary>
        /// 1.9439 converts metres per second to knots, so 119 knots is set as 119.3 / 1.9439 ≈
        /// 61.37. Whether the HUD rounds or truncates, 119.3 shows as 119. The expected colours are
        /// yellow at 119 and 299, green at 120 and 250, and red at 300.
        /// </summary>
        [Fact]
        public void HudSpeedIsYellowBelow120AndFrom250AndRedFrom300()
        {
            Aerodynamics aircraft = Air();
            foreach ((float knots, string colour) in new[] { (119f, "yellow"), (120f, "green"), (250f, "green"), (299f, "yellow"), (300f, "red") })
            {
                aircraft.airplane_rb.velocity = aircraft.transform.forward * (knots + 0.3f) / 1.9439f;
                Run("wait 0.05");
                // The float is joined to the string with its default formatting, so 119f gives
                // "119".
                Assert.Equal("\"" + knots + "\" " + colour, Show("HUD_speed"));
            }
        }
    }
}
