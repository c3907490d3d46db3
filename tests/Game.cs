using System;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Base of every test: the game's static state back to a fresh start, then commands typed as
    /// the example takes them. The engine's state is static, so tests run one at a time.
    /// </summary>
    public abstract class Game
    {
        protected readonly StringWriter log = new StringWriter();

        protected Game()
        {
            Console.SetError(log);
            GlobalSettings.QUALITY_SETTING = MyQualitySettings.High;
            GlobalSettings.SOUND_ON = true;
            GlobalSettings.INVERTED_PITCH = true;
            GlobalSettings.BLUETOOTH_JOYSTICK_ENABLED = false;
            GlobalSettings.TILT_CONTROLS_ENABLED = false;
            GlobalSettings.START_MODE = StartMode.Air;
            GlobalSettings.SELECTED_AIRCRAFT_TYPE = AircraftType.A320;
            GlobalSettings.SELECTED_LOCATION = LocationCode.LGAV;
            GlobalSettings.DAY_NIGHT = "NIGHT";
            typeof(MyUtils).GetField("calibrationMatrix", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, default(Matrix4x4));
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            AudioListener.volume = 1;
            Input.acceleration = new Vector3(0, 0, -1);
            Input.SetAxis("Horizontal", 0);
            Input.SetAxis("Vertical", 0);
            Input.anyKey = false;
            Input.SetMouseButton(false);
            Input.SetMouseButton(false);
            UnityEngine.Random.InitState(1);
        }

        /// <summary>
        /// Runs each command as the example does and returns the last one's printed result.
        /// </summary>
        protected string Run(params string[] commands)
        {
            string result = null;
            foreach (string command in commands)
            {
                result = Host.Execute(command);
                Assert.False(result.StartsWith("error"), command + ": " + result);
            }
            return result;
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        protected static GameObject Obj(string name)
        {
            return GameObject.Find(name);
        }

        protected static T Private<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// A flight scene started in the given mode and aircraft, run until Init has completed.
        /// </summary>
        protected Aerodynamics Fly(string scene, StartMode mode, AircraftType type = AircraftType.A320)
        {
            GlobalSettings.START_MODE = mode;
            GlobalSettings.SELECTED_AIRCRAFT_TYPE = type;
            Run("load " + scene);
            for (int i = 0; i < 300 && !Find<Init>().INIT_COMPLETED; i++) Run("wait 0.1");
            Assert.True(Find<Init>().INIT_COMPLETED);
            return Find<Aerodynamics>();
        }

        /// <summary>
        /// No script threw since the test began.
        /// </summary>
        protected void AssertNoException()
        {
            Assert.DoesNotContain("Exception", log.ToString());
        }
    }
}
