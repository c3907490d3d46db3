/*
 * Checks the start menu and scene loading through typed commands. MainMenuHandler and
 * LocationSliderImpl methods are called by name to switch canvases, toggle settings and choose
 * aircraft, start mode, time and location. The tests read back GlobalSettings, engine quality and
 * audio values, UI labels and colours, the active scene, and lines written to the error log the
 * base class captures. The base constructor resets settings and clears PlayerPrefs before each
 * test, so saved landing stars exist only where a test sets them. Random draws are seeded wherever
 * a count depends on them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : Game
    {
        /// <summary>
        /// Text of the UI label on the named object.
        /// </summary>
        static string Text(string name) => Obj(name).GetComponent<Text>().text;

        [Fact]
        public void MenuScreensShowOnlyTheirCanvasWithAClickBesideTheMainMenu()
        {
            Run("load SceneStartMenu");
            MainMenuHandler menu = Find<MainMenuHandler>();
            AudioSource click = Obj("Audio Source Button Click").GetComponent<AudioSource>();
            // Pairs each display method with the one canvas expected to be enabled after it.
            var screens = new (string method, string canvas)[]
            {
                ("displaySettings", "Canvas_SETTINGS"), ("displayAchievements", "Canvas_ACHIEVEMENTS"),
                ("displaySelectAircraft", "Canvas_SELECT AIRCRAFT"), ("displaySelectLocation", "Canvas_SELECT LOCATION"),
                ("displaySelectStartUp", "Canvas_SELECT START TYPE"), ("displaySelectDAYNIGHT", "Canvas_SELECT DAY/NIGHT"),
                ("displayMainMenu", "Canvas_STARTMENU")
            };
            foreach (var (method, canvas) in screens)
            {
                // The click clip's playback time is set to 1 before each call. Every screen except
                // the main menu is expected to change that time, so only displayMainMenu leaves it
                // at 1.
                click.time = 1;
                Run("call MainMenuHandler " + method);
                // The enabled canvases must be exactly this one canvas, with no other left on.
                Assert.Equal(new[] { Obj(canvas).GetComponent<Canvas>() }, menu.Canvases.Where(c => c.enabled));
                Assert.Equal(method == "displayMainMenu", click.time == 1);
            }
            AssertNoException();
        }

        [Fact]
        public void SettingsTogglesFlipTheSettingTheLabelAndTheEngine()
        {
            // Both values are preset to 8, so the 0 and 1 seen after the toggle show that the
            // quality toggle wrote them.
            QualitySettings.antiAliasing = QualitySettings.masterTextureLimit = 8;
            Run("load SceneStartMenu", "call MainMenuHandler displaySettings");
            // The labels start from the base class defaults: High quality, inverted pitch ON,
            // sound ON, on-screen joystick.
            Assert.Equal(new[] { "High", "ON", "ON", "ON-SCREEN JOYSTICK" },
                new[] { Text("quality_setting"), Text("invertPitch_setting"), Text("sound_setting"), Text("controlType_setting") });

            Run("call MainMenuHandler TriggerQuality", "call MainMenuHandler TriggerInvertPitch",
                "call MainMenuHandler TriggerSound", "call MainMenuHandler TriggerControls");

            // Each toggle flips its setting once. Sound off sets the listener volume to 0, and Low
            // quality sets anti-aliasing 0 and texture limit 1.
            Assert.Equal(new[] { "Low", "off", "off", "TILT PHONE" },
                new[] { Text("quality_setting"), Text("invertPitch_setting"), Text("sound_setting"), Text("controlType_setting") });
            Assert.Equal(MyQualitySettings.Low, GlobalSettings.QUALITY_SETTING);
            Assert.False(GlobalSettings.INVERTED_PITCH);
            Assert.False(GlobalSettings.SOUND_ON);
            Assert.True(GlobalSettings.TILT_CONTROLS_ENABLED);
            Assert.Equal(0, AudioListener.volume);
            Assert.Equal((0, 1), (QualitySettings.antiAliasing, QualitySettings.masterTextureLimit));
            AssertNoException();
        }

        [Fact]
        public void SettingsLabelsAreUpperCaseOnStartAndLowerCaseAfterAToggleWhichAloneAppliesValues()
        {
            // Stores the opposites of the base defaults. Loading the menu only shows them, in
            // upper case, and applies nothing: volume stays 0.5 and anti-aliasing stays 8.
            GlobalSettings.QUALITY_SETTING = MyQualitySettings.Low;
            GlobalSettings.SOUND_ON = false;
            GlobalSettings.INVERTED_PITCH = false;
            GlobalSettings.TILT_CONTROLS_ENABLED = true;
            QualitySettings.antiAliasing = QualitySettings.masterTextureLimit = 8;
            AudioListener.volume = 0.5f;
            Run("load SceneStartMenu");
            Assert.Equal(new[] { "Low", "OFF", "OFF", "TILT PHONE" },
                new[] { Text("quality_setting"), Text("invertPitch_setting"), Text("sound_setting"), Text("controlType_setting") });
            Assert.Equal((0.5f, 8), (AudioListener.volume, QualitySettings.antiAliasing));

            // Toggling back shows lower-case "on" and applies High quality: anti-aliasing 2,
            // texture limit 0, volume 1.
            Run("call MainMenuHandler TriggerQuality", "call MainMenuHandler TriggerInvertPitch",
                "call MainMenuHandler TriggerSound", "call MainMenuHandler TriggerControls");
            Assert.Equal(new[] { "High", "on", "on", "ON-SCREEN JOYSTICK" },
                new[] { Text("quality_setting"), Text("invertPitch_setting"), Text("sound_setting"), Text("controlType_setting") });
            Assert.Equal((2, 0, 1f), (QualitySettings.antiAliasing, QualitySettings.masterTextureLimit, AudioListener.volume));
        }

        [Fact]
        public void AchievementsShowTheBestLandingStars()
        {
            // Five stars must show as five green stars. The show command returns the name, the
            // quoted text and the colour.
            PlayerPrefs.SetInt("LGAV_LandingRatingStars", 5);
            Run("load SceneStartMenu", "call MainMenuHandler displayAchievements");
            Assert.Equal("landingstars_athens: \"★★★★★\" green", Run("show landingstars_athens"));
            AssertNoException();
        }

        [Fact]
        public void AchievementStarsAreColouredByRatingAndAMissingRatingKeepsTheLabel()
        {
            // Two stars show red, three yellow and four green. Athens has no saved key, so its
            // label keeps "-".
            PlayerPrefs.SetInt("EGCC_LandingRatingStars", 2);
            PlayerPrefs.SetInt("OMDB_LandingRatingStars", 3);
            PlayerPrefs.SetInt("EDDF_LandingRatingStars", 4);
            Run("load SceneStartMenu");
            Assert.Equal("landingstars_manch: \"★★\" red", Run("show landingstars_manch"));
            Assert.Equal("landingstars_dubai: \"★★★\" yellow", Run("show landingstars_dubai"));
            Assert.Equal("landingstars_fra: \"★★★★\" green", Run("show landingstars_fra"));
            Assert.Equal("-", Text("landingstars_athens"));
        }

        [Fact]
        public void FlightChoicesSetTheGlobalSettings()
        {
            Run("load SceneStartMenu", "call MainMenuHandler setAircraftType_B737", "call MainMenuHandler StartAtGate",
                "call MainMenuHandler setTime_Day", "call MainMenuHandler setSelectedLocationTutorial");
            // The second check covers only aircraft, mode and time.
            Assert.Equal((AircraftType.B737, StartMode.Gate, "DAY", LocationCode.Tutorial),
                (GlobalSettings.SELECTED_AIRCRAFT_TYPE, GlobalSettings.START_MODE, GlobalSettings.DAY_NIGHT, GlobalSettings.SELECTED_LOCATION));
            Run("call MainMenuHandler setAircraftType_A320", "call MainMenuHandler setTime_Night", "call MainMenuHandler StartMidAir");
            Assert.Equal((AircraftType.A320, StartMode.Air, "NIGHT"),
                (GlobalSettings.SELECTED_AIRCRAFT_TYPE, GlobalSettings.START_MODE, GlobalSettings.DAY_NIGHT));
            Run("call MainMenuHandler landingChallenge");
            Assert.Equal(StartMode.LandingChallenge, GlobalSettings.START_MODE);
            Run("call MainMenuHandler StartMultiplayer");
            Assert.Equal(StartMode.MultiPlayer, GlobalSettings.START_MODE);
        }

        [Fact]
        public void LocationBrowserShowsAndSelectsTheNextAirport()
        {
            // Stepping next from the starting entry must show Athens, with its description and
            // image, and select LGAV.
            Run("load SceneStartMenu", "call MainMenuHandler displaySelectLocation", "call LocationSliderImpl next");
            Assert.Equal("Athens", Text("LocDisplayTxt"));
            Assert.Equal("Athens International Airport, Greece.", Text("LocDescrTxt"));
            Assert.Equal("LGAV_image", Obj("LocationImage").GetComponent<RawImage>().texture.name);
            Assert.Equal(LocationCode.LGAV, GlobalSettings.SELECTED_LOCATION);
            AssertNoException();
        }

        [Fact]
        public void LocationBrowserStopsAtBothEnds()
        {
            // Previous at the starting entry returns "ok" rather than an error and stays on
            // Frankfurt. After three nexts, a fourth next also returns "ok" and leaves Manchester.
            // Previous from there gives Dubai.
            Assert.Equal("ok", Run("load SceneStartMenu", "call LocationSliderImpl previous"));
            Assert.Equal(("Frankfurt", LocationCode.EDDF), (Text("LocDisplayTxt"), GlobalSettings.SELECTED_LOCATION));
            Run("call LocationSliderImpl next", "call LocationSliderImpl next", "call LocationSliderImpl next");
            Assert.Equal("ok", Run("call LocationSliderImpl next"));
            Assert.Equal(("Manchester", LocationCode.EGCC), (Text("LocDisplayTxt"), GlobalSettings.SELECTED_LOCATION));
            Run("call LocationSliderImpl previous");
            Assert.Equal(("Dubai", LocationCode.OMDB), (Text("LocDisplayTxt"), GlobalSettings.SELECTED_LOCATION));
        }

        [Fact]
        public void StartFlightHidesTheBannerShowsAnInterstitialAndLoadsTheAirport()
        {
            // With Athens and a gate start chosen, loading must reach SceneAthens and log both the
            // hidden banner and the shown interstitial.
            Run("load SceneStartMenu", "call LocationSliderImpl next", "call MainMenuHandler StartAtGate",
                "call MainMenuHandler loadSelectedScene", "wait 0.1");
            Assert.Equal("SceneAthens", SceneManager.GetActiveScene().name);
            Assert.Contains("Ad: banner hidden", log.ToString());
            Assert.Contains("Ad: interstitial shown", log.ToString());
            AssertNoException();
        }

        [Fact]
        public void StartFlightLoadsTheMultiplayerAndTutorialScenes()
        {
            // Multiplayer mode and the tutorial location must each load their own scene.
            Run("load SceneStartMenu", "call MainMenuHandler StartMultiplayer", "call MainMenuHandler loadSelectedScene", "wait 0.1");
            Assert.Equal("SceneMultiplayer", SceneManager.GetActiveScene().name);
            Run("load SceneStartMenu", "call MainMenuHandler setSelectedLocationTutorial", "call MainMenuHandler loadSelectedScene", "wait 0.1");
            Assert.Equal("SceneTutorial", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void PromotionShowsAboutTwoInFiveAndOpensTheStoreLink()
        {
            Run("load SceneStartMenu");
            Canvas promo = Obj("Canvas_VR PROMOTION").GetComponent<Canvas>();
            // Seed 7 and 500 calls, with the canvas hidden before each one. A range of 160–240 is
            // 32–48%, around two in five.
            UnityEngine.Random.InitState(7);
            int shown = 0;
            for (int i = 0; i < 500; i++)
            {
                promo.enabled = false;
                Run("call MainMenuHandler Randomly_Display_VRFsim_Promo_Window");
                if (promo.enabled) shown++;
            }
            Assert.InRange(shown, 160, 240);
            // Opening the promotion must log the store link.
            Run("call MainMenuHandler open_VRFsimPromo_URL");
            Assert.Contains("OpenURL: market://details?id=com.dalvaRix.VR_FlightSim", log.ToString());
            AssertNoException();
        }

        [Fact]
        public void PromotionIsSkippedWhenItsCanvasIsInactive()
        {
            Run("load SceneStartMenu");
            GameObject promo = Obj("Canvas_VR PROMOTION");
            // With the canvas object inactive, 20 calls must never enable the canvas.
            promo.SetActive(false);
            for (int i = 0; i < 20; i++) Run("call MainMenuHandler Randomly_Display_VRFsim_Promo_Window");
            Assert.False(promo.GetComponent<Canvas>().enabled);
            AssertNoException();
        }

        [Fact]
        public void AmbienceMovesTheMenuCameraAndAircraftPlaysAtcAndShowsATip()
        {
            Run("load SceneStartMenu");
            Transform camera = Obj("Menu Camera").transform, aircraft = Obj("Menu Aircraft").transform;
            // After 1 second the camera must move 12 units in z (60 × 0.2) and the aircraft 84 (60
            // × 1.4), to 2 decimal places. The menu ATC clip must be looping at a position of
            // 12–42 s, and the hint must start with "Tip: ".
            float cameraZ = camera.position.z, aircraftZ = aircraft.position.z;
            Run("wait 1");
            Assert.Equal(cameraZ + 60 * 0.2f, camera.position.z, 2);
            Assert.Equal(aircraftZ + 60 * 1.4f, aircraft.position.z, 2);
            AudioSource atc = Obj("ATC").GetComponent<AudioSource>();
            Assert.Equal("ATC_Menu", atc.clip.name);
            Assert.True(atc.isPlaying && atc.loop);
            Assert.InRange(atc.time, 12, 42);
            Assert.StartsWith("Tip: ", Text("LoadingHint"));
            AssertNoException();
        }

        [Fact]
        public void AtcPlaysTheAthensClipInAthensAndTheSanFranciscoClipElsewhere()
        {
            // Athens must use ATC_LGAV. Dubai must use ATC_KSFO, also starting at 12–42 s.
            Run("load SceneAthens");
            Assert.Equal("ATC_LGAV", Obj("ATC").GetComponent<AudioSource>().clip.name);
            Run("load SceneDubai");
            AudioSource atc = Obj("ATC").GetComponent<AudioSource>();
            Assert.Equal("ATC_KSFO", atc.clip.name);
            Assert.InRange(atc.time, 12, 42);
        }

        [Fact]
        public void LoadingHintsShowEachOfFiveTips()
        {
            HashSet<string> tips = new HashSet<string>();
            // Thirty loads, each returning the hint's show result, must collect exactly 5 distinct
            // tips. The seed is set once by the base class, so draws continue across loads.
            for (int i = 0; i < 30; i++) tips.Add(Run("load SceneStartMenu", "show LoadingHint"));
            Assert.Equal(5, tips.Count);
        }
    }
}
