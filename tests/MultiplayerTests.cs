/*
 * Integration tests that drive the multiplayer scene through scripted Run commands and check the
 * locally owned aircraft. StartMultiplayer loads the scene directly and waits for InitMultiplayer
 * to report completion. Some tests instead go through the start menu's MainMenuHandler calls. The
 * tests then check the spawn position, the cockpit type, stick and Bluetooth-axis input, pushback
 * speed and the two ways back to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MultiplayerTests : Game
    {
        /// <summary>
        /// Polls in one-second waits, up to 30 times, and returns as soon as INIT_COMPLETED is set.
        /// The assert then fails the test if setup took longer than that.
        /// </summary>
        AerodynamicsMultiplayer StartMultiplayer()
        {
            GlobalSettings.START_MODE = StartMode.MultiPlayer;
            Run("load SceneMultiplayer");
            for (int i = 0; i < 30 && !Find<InitMultiplayer>().INIT_COMPLETED; i++) Run("wait 1");
            Assert.True(Find<InitMultiplayer>().INIT_COMPLETED);
            return Find<AerodynamicsMultiplayer>();
        }

        /// <summary>
        /// Reads the current steer angle of the named wheel's WheelCollider, in degrees.
        /// </summary>
        static float Steer(string wheel) => Obj(wheel).GetComponent<WheelCollider>().steerAngle;

        [Fact]
        public void Multiplayer_GateStartOfTheLocalAircraftCompletesAtLGAV()
        {
            Run("load SceneStartMenu", "call MainMenuHandler StartMultiplayer", "call MainMenuHandler loadSelectedScene", "wait 8");

            Assert.Equal("SceneMultiplayer", SceneManager.GetActiveScene().name);
            Assert.True(Find<InitMultiplayer>().INIT_COMPLETED);
            Transform aircraft = GameObject.FindWithTag("MultiplayerAircraft").transform;
            // Only x and z are compared, each to one decimal place; the height of the spawned
            // aircraft is not checked.
            Assert.Equal(GlobalSettings.LGAV.GateStartPosition.x, aircraft.position.x, 1);
            Assert.Equal(GlobalSettings.LGAV.GateStartPosition.z, aircraft.position.z, 1);
            Assert.True(aircraft.GetComponent<AerodynamicsMultiplayer>().enabled);
        }

        [Fact]
        public void TheNetworkSpawnsTheChosenB737WithItsBatteryOn()
        {
            Run("load SceneStartMenu", "call MainMenuHandler setAircraftType_B737", "call MainMenuHandler StartMultiplayer",
                "call MainMenuHandler loadSelectedScene", "wait 8");
            Assert.True(Find<InitMultiplayer>().INIT_COMPLETED);
            Assert.True(Find<Avionics>().isBAT_On());
            // The cockpit the aircraft links to is read from its private avionicsScript field, so
            // the B737 choice made in the menu is checked end to end.
            Assert.Equal("cockpit_B737", Private<Avionics>(Find<AerodynamicsMultiplayer>(), "avionicsScript").gameObject.name);
        }

        [Fact]
        public void OnlyTheLocalAircraftTakesTheStick()
        {
            AerodynamicsMultiplayer aircraft = StartMultiplayer();

            Run("stick \"Fixed Joystick Left\" 250 350", "wait 0.1");
            Assert.Equal(0.25f, aircraft.PitchInput, 3);
            Run("stick \"Fixed Joystick Left\" 350 250", "wait 0.1");
            Assert.Equal(0.1f, aircraft.RollInput, 3);
            Assert.Equal(40f, Steer("wheel_leftF"), 1);

            // Clearing isLocalPlayer and zeroing the inputs sets up a check that later stick moves
            // no longer reach this aircraft. The nose-wheel angle of 40 set earlier must also stay
            // unchanged.
            aircraft.isLocalPlayer = false;
            aircraft.PitchInput = 0;
            aircraft.RollInput = 0;
            Run("stick \"Fixed Joystick Left\" 150 150", "wait 0.1");
            Assert.Equal(0f, aircraft.PitchInput);
            Assert.Equal(0f, aircraft.RollInput);
            Assert.Equal(40f, Steer("wheel_leftF"), 1);
        }

        [Fact]
        public void PushbackMovesTheLocalAircraftBackUpTo4Knots()
        {
            AerodynamicsMultiplayer aircraft = StartMultiplayer();
            Run("call AerodynamicsMultiplayer triggerPushback", "wait 40");
            // The velocity is turned into the aircraft's local frame, and z is negated because
            // pushback moves it backwards. Four knots is about 2.06 m/s, which sits inside the 1.9
            // to 2.2 window.
            Assert.InRange(-aircraft.transform.InverseTransformDirection(aircraft.airplane_rb.velocity).z, 1.9f, 2.2f);
        }

        [Fact]
        public void BluetoothJoystickAxesFlyTheAircraftWithPitchNotInverted()
        {
            // Set before the scene loads so the aircraft starts up with non-inverted pitch.
            GlobalSettings.INVERTED_PITCH = false;
            AerodynamicsMultiplayer aircraft = StartMultiplayer();

            Run("call GlobalSettings TriggerBluetoothJoystick", "axis Vertical 0.5", "axis Horizontal -1", "wait 0.1");

            // The expected values show a Vertical axis of 0.5 giving a pitch of -0.125, a quarter
            // of the axis with the sign reversed. A Horizontal of -1 gives a roll of -0.25 and
            // turns both front wheels the full -40 degrees.
            Assert.Equal(-0.125f, aircraft.PitchInput, 3);
            Assert.Equal(-0.25f, aircraft.RollInput, 3);
            Assert.Equal(-40f, Steer("wheel_leftF"), 1);
            Assert.Equal(-40f, Steer("wheel_rightF"), 1);
        }

        [Fact]
        public void ReturnToMenuAndLoadStartMenuOpenTheMenu()
        {
            StartMultiplayer();
            Run("call InitMultiplayer ReturnToMenu", "wait 0.1");
            Assert.Equal("SceneStartMenu", SceneManager.GetActiveScene().name);

            // The scene is loaded again so that loadStartMenu is checked from a fresh multiplayer
            // start, not from the menu.
            StartMultiplayer();
            Run("call InitMultiplayer loadStartMenu", "wait 0.1");
            Assert.Equal("SceneStartMenu", SceneManager.GetActiveScene().name);
        }
    }
}
