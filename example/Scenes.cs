/*
 * Pairs each scene name with a builder through SceneManager.Register, and each Resources path with
 * a builder through Resources.Register, guarded so the pairing runs once per run. The four airport
 * scenes share FlightScenes.Airport, each with its own GlobalSettings value. The aircraft paths
 * share FlightScenes.Aircraft, each with a type and false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The build's scenes and the prefabs that Resources.Load finds, as the editor would hold them.
    /// </summary>
    public static class Scenes
    {
        static bool registered;

        public static void Register()
        {
            // Later calls return here, so no name is registered a second time.
            if (registered) return;
            registered = true;
            SceneManager.Register("SceneStartMenu", MenuScene.Build);
            SceneManager.Register("SceneAthens", () => FlightScenes.Airport(GlobalSettings.LGAV));
            SceneManager.Register("SceneFrankfurt", () => FlightScenes.Airport(GlobalSettings.EDDF));
            SceneManager.Register("SceneManchester", () => FlightScenes.Airport(GlobalSettings.EGCC));
            SceneManager.Register("SceneDubai", () => FlightScenes.Airport(GlobalSettings.OMDB));
            SceneManager.Register("SceneTutorial", FlightScenes.Tutorial);
            SceneManager.Register("SceneMultiplayer", FlightScenes.Multiplayer);
            SceneManager.Register("SceneJoystick", MenuScene.BuildJoystick);

            Resources.Register("MAIN", FlightScenes.MainPrefab);
            Resources.Register("Aircraft/A320", () => FlightScenes.Aircraft(AircraftType.A320, false));
            Resources.Register("Aircraft/B737", () => FlightScenes.Aircraft(AircraftType.B737, false));
            // The tutorial path gets the same call as Aircraft/A320: an A320 with false.
            Resources.Register("Aircraft/A320-tutorial-new", () => FlightScenes.Aircraft(AircraftType.A320, false));
        }
    }
}
