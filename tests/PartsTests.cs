/*
 * Tests the reusable parts on their own: the on-screen joysticks, accelerometer calibration and
 * the player XP store. The joystick tests send stick touches in screen pixels and compare the text
 * report that Run returns. The expected values imply a fixed stick centred at (300, 300) with a
 * 100-pixel radius. A floating stick centres wherever the first touch lands.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PartsTests : Game
    {
        [Fact]
        public void JoysticksMoveAndTurnThePlayersAlongTheStick()
        {
            Run("load SceneJoystick");
            Transform player3D = Obj("Player3D").transform, player2D = Obj("Player2D").transform;
            // The touch 50 pixels right of centre gives half deflection. After one second that
            // same 0.5 moves Player3D to x = 4.
            Assert.Equal("Fixed Joystick: Horizontal 0.5 Vertical 0", Run("stick \"Fixed Joystick\" 350 300"));
            // The first touch only places the floating stick. The next touch, 200 pixels to the
            // left, is clamped to full deflection of -1.
            Run("stick \"Floating Joystick\" 1500 300");
            Assert.Equal("Floating Joystick: Horizontal -1 Vertical 0", Run("stick \"Floating Joystick\" 1300 300"));
            Run("wait 1");
            Assert.Equal(4, player3D.position.x, 1);
            Assert.Equal(1, player3D.forward.x, 3);
            Assert.Equal(-8, player2D.position.x, 1);
            Assert.Equal(-1, player2D.up.x, 3);
            AssertNoException();
        }

        [Fact]
        public void JoysticksClampToTheirModeAndCentreOnRelease()
        {
            Run("load SceneJoystick");
            FixedJoystick fixedStick = Find<FixedJoystick>();
            fixedStick.joystickMode = JoystickMode.Horizontal;
            // The offset (100, 100) is clamped to unit length, giving about (0.707, 0.707).
            // Horizontal mode then drops the vertical part.
            Assert.Equal("Fixed Joystick: Horizontal 0.707 Vertical 0", Run("stick \"Fixed Joystick\" 400 400"));
            fixedStick.joystickMode = JoystickMode.Vertical;
            // The offset (20, -30) in Vertical mode keeps only -0.3. The handle is drawn at -30
            // pixels, which is 0.3 of the radius.
            Assert.Equal("Fixed Joystick: Horizontal 0 Vertical -0.3", Run("stick \"Fixed Joystick\" 320 270"));
            Assert.Equal(-30, fixedStick.handle.anchoredPosition.y, 3);
            Assert.Equal("Fixed Joystick: Horizontal 0 Vertical 0", Run("stick \"Fixed Joystick\" release"));
            Assert.Equal(Vector2.zero, fixedStick.handle.anchoredPosition);

            FloatingJoystick floating = Find<FloatingJoystick>();
            Assert.False(floating.background.gameObject.activeSelf);
            Assert.Equal("Floating Joystick: Horizontal 0 Vertical 0", Run("stick \"Floating Joystick\" 900 500"));
            Assert.True(floating.background.gameObject.activeSelf);
            Assert.Equal(new Vector3(900, 500, 0), floating.background.position);
            // The touch is 50 pixels above the new centre at (900, 500), so the stick reports half
            // of the 100-pixel radius.
            Assert.Equal("Floating Joystick: Horizontal 0 Vertical 0.5", Run("stick \"Floating Joystick\" 900 550"));
            Run("stick \"Floating Joystick\" release");
            Assert.False(floating.background.gameObject.activeSelf);
            Assert.Equal(0, floating.Vertical);
        }

        [Fact]
        public void AccelerometerReadsZeroUntilCalibratedThenTheHeldPoseAsFlat()
        {
            // (0, -0.6, -0.8) is a unit-length tilt, so the device is held tipped rather than
            // flat.
            Run("tilt 0 -0.6 -0.8");
            // Without calibration the helper returns zero whatever the device reports.
            Assert.Equal(Vector3.zero, MyUtils.getAccelerometer(Input.acceleration));
            Run("call MyUtils calibrateAccelerometer");
            // After calibration the pose held at that moment reads as flat, (0, 0, -1).
            Vector3 held = MyUtils.getAccelerometer(Input.acceleration);
            Assert.Equal(0, held.x, 3);
            Assert.Equal(0, held.y, 3);
            Assert.Equal(-1, held.z, 3);
        }

        [Fact]
        public void PlayerXPIsKeptInPlayerPrefs()
        {
            // The test expects no XP to be stored before it starts.
            Assert.Equal("MyUtils.getPlayerXP = 0", Run("get MyUtils getPlayerXP"));
            Run("call MyUtils setPlayerXP 250");
            Assert.Equal("PlayerPrefs.GetInt = 250", Run("get PlayerPrefs GetInt playerXP"));
            Assert.Equal("MyUtils.getPlayerXP = 250", Run("get MyUtils getPlayerXP"));
        }
    }
}
