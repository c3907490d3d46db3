/*
 * Tests the tutorial scene by stepping its page counter with Next and PreviousPage. Each test
 * checks which highlights, images and buttons are shown. StartTutorial loads the scene, waits for
 * Init and taps to start. It must run before Page, which reads the private tutorialPage field of
 * the captured Tutorial. Some tests advance pages through real actions instead: battery, engine
 * start, pushback, position, speed, height and autopilot settings. At the end the tutorial records
 * its completion and returns to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TutorialTests : Game
    {
        Tutorial tutorial;

        int Page => Private<int>(tutorial, "tutorialPage");

        /// <summary>
        /// An object counts as shown when Obj finds it by name.
        /// </summary>
        static bool Shown(string name) => Obj(name) != null;

        void StartTutorial()
        {
            Run("load SceneTutorial");
            // Waits up to 30 one-second steps for Init, then taps to start so the tutorial becomes
            // enabled on page 1.
            for (int i = 0; i < 30 && !Find<Init>().INIT_COMPLETED; i++) Run("wait 1");
            Run("call TouchHandler TapToStart", "wait 0.1");
            tutorial = Find<Tutorial>();
        }

        void Next(int pages)
        {
            for (int i = 0; i < pages; i++) Run("call Tutorial NextPage");
        }

        [Fact]
        public void Tutorial_TapToStartShowsTheFirstPage()
        {
            Run("load SceneStartMenu", "call MainMenuHandler setSelectedLocationTutorial", "call MainMenuHandler loadSelectedScene", "wait 8");
            Assert.True(Find<Init>().INIT_COMPLETED);
            tutorial = Obj("CanvasTutorial").GetComponent<Tutorial>();
            // The tutorial stays disabled until the tap-to-start screen is dismissed.
            Assert.False(tutorial.enabled);

            Run("call TouchHandler TapToStart", "wait 0.1");

            Assert.True(tutorial.enabled);
            Assert.Equal(1, Page);
            Assert.StartsWith("Hello pilot!", Obj("TutorialText").GetComponent<Text>().text);
            Assert.False(Shown("tut_Img_Upper"));
            AssertNoException();
        }

        [Fact]
        public void TutorialFliesTheA320AfterAB737OrAMultiplayerFlight()
        {
            Run("load SceneStartMenu", "call MainMenuHandler setAircraftType_B737", "call MainMenuHandler setSelectedLocationTutorial",
                "call MainMenuHandler loadSelectedScene", "wait 8");
            Assert.True(Find<Init>().INIT_COMPLETED);
            // The B737 was chosen in the menu, but the tutorial scene still runs with the A320.
            Assert.Equal(AircraftType.A320, GlobalSettings.SELECTED_AIRCRAFT_TYPE);
            AssertNoException();

            // A multiplayer session and a return to the menu must not stop the tutorial from
            // loading and finishing Init afterwards.
            Run("load SceneStartMenu", "call MainMenuHandler StartMultiplayer", "call MainMenuHandler loadSelectedScene", "wait 8",
                "call InitMultiplayer ReturnToMenu", "wait 0.1", "call MainMenuHandler setSelectedLocationTutorial",
                "call MainMenuHandler loadSelectedScene", "wait 8");
            Assert.Equal("SceneTutorial", SceneManager.GetActiveScene().name);
            Assert.True(Find<Init>().INIT_COMPLETED);
        }

        [Fact]
        public void ButtonPagesShowTheirHighlightsWaitForTheButtonsAndStopAtBothEnds()
        {
            StartTutorial();
            // PreviousPage on page 1 is ignored; the page stays at 1 even after the wait.
            Run("call Tutorial PreviousPage", "wait 2");
            Assert.Equal(1, Page);

            Next(1);
            Assert.True(Shown("Panel_showBot") && Shown("Panel_showBotLeft") && Shown("Panel_showBotRight") && Shown("Panel_showCameraControls"));
            Next(1);
            Assert.True(Shown("Panel_showCameraControls"));
            Assert.False(Shown("Panel_showBot") || Shown("Panel_showBotLeft") || Shown("Panel_showBotRight"));
            Run("call Tutorial PreviousPage");
            Assert.Equal(2, Page);
            Assert.True(Shown("Panel_showBot"));

            // From page 2, five steps reach page 7, an action page. It hides Continue and Back and
            // shows the upper panel image.
            Next(5);
            Assert.Equal(7, Page);
            Assert.True(Shown("tut_Img_Upper"));
            Assert.False(Shown("Button_continue") || Shown("Button_back"));
            Next(1);
            Assert.True(Shown("tut_Img_Eng"));
            Assert.False(Shown("tut_Img_Upper"));
            // NextPage steps through the action pages as well, so two more steps reach page 10,
            // where the buttons return.
            Next(2);
            Run("wait 2");
            Assert.Equal(10, Page);
            Assert.True(Shown("Button_continue") && Shown("Button_back"));
            Assert.False(Shown("tut_Img_Eng"));

            Next(4);
            Assert.True(Shown("tutorialCircle_FCU_speed"));
            Next(2);
            Assert.True(Shown("tutorialCircle_FCU_alt") && Shown("tutorialCircle_FCU_hdg"));
            Assert.False(Shown("tutorialCircle_FCU_speed"));
            // From page 16, three steps would pass 18, but the counter stops at the last page.
            Next(3);
            Assert.Equal(18, Page);
            Assert.StartsWith("Tutorial Completed!", Obj("TutorialText").GetComponent<Text>().text);
            Assert.True(Obj("IconTutCompleted").GetComponent<Image>().enabled);
            Assert.False(Shown("tutorialCircle_FCU_AutoPilotBTN"));
            AssertNoException();
        }

        [Fact]
        public void BatteryEngineStartAndPushbackAdvanceThePages()
        {
            StartTutorial();
            Next(6);
            Run("wait 2");
            Assert.Equal(7, Page);

            // Each of the three actions advances exactly one page: battery from 7, engine start
            // from 8 and pushback from 9.
            Run("call Avionics TriggerBAT1", "wait 0.1");
            Assert.Equal(8, Page);
            Run("touch engStartSel", "release", "wait 0.1");
            Assert.Equal(9, Page);
            Run("call TouchHandler TogglePushback", "wait 0.1");
            Assert.Equal(10, Page);
            AssertNoException();
        }

        [Fact]
        public void FlightGoalsAdvanceThePagesAndCompletionReturnsToTheMenu()
        {
            StartTutorial();
            Next(10);
            Run("wait 1");
            Assert.Equal(11, Page);
            Transform aircraft = GameObject.FindWithTag("ActiveAircraft").transform;
            Rigidbody body = aircraft.GetComponent<Rigidbody>();

            // Placing the aircraft 90 m behind the STOP marker completes page 11.
            aircraft.position = Obj("STOP").transform.position - aircraft.forward * 90;
            Run("wait 0.1");
            Assert.Equal(12, Page);
            body.velocity = aircraft.forward * 72;
            Run("wait 0.1");
            Assert.Equal(13, Page);
            // The goals then go on: 72 m/s completes page 12, and 200 m of height completes page
            // 13.
            aircraft.position += Vector3.up * 200;
            Run("wait 0.1");
            Assert.Equal(14, Page);

            Run("call AutoPilot IncreaseSetSpeed 10", "wait 0.1");
            Assert.Equal(15, Page);
            Run("touch SW_SPD", "release");
            Assert.Equal(16, Page);
            // The altitude change alone leaves page 16; page 17 comes only after the heading is
            // also changed.
            Run("call AutoPilot IncreaseSetAltitude 300", "wait 0.1");
            Assert.Equal(16, Page);
            Run("call AutoPilot DecreaseSetHeading 40", "wait 0.1");
            Assert.Equal(17, Page);
            Run("touch SW_AP", "release");
            Assert.Equal(18, Page);
            // Page 18 stores TutorialCompleted at once.
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompleted"));

            // The scene stays in the tutorial after 14 s and reaches the start menu by 15.5 s.
            // isTutorialCompleted is set on that return.
            Run("wait 14");
            Assert.Equal("SceneTutorial", SceneManager.GetActiveScene().name);
            Run("wait 1.5");
            Assert.Equal("SceneStartMenu", SceneManager.GetActiveScene().name);
            Assert.Equal(1, PlayerPrefs.GetInt("isTutorialCompleted"));
            AssertNoException();
        }
    }
}
