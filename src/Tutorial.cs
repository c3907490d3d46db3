/*
 * Runs an 18-page tutorial whose texts are filled in at Start. NextPage and PreviousPage move the
 * page index, show its text, play a click and call configureTutPage to show or hide highlight
 * panels, helper circles and the Continue/Back buttons. Update polls avionics, throttle,
 * aerodynamics and autopilot state and calls NextPage when the current page's condition is met.
 * The buttons are hidden on pages 7 to 9 and from page 11 on, so there only Update can move the
 * tutorial forward. The last page records completion in PlayerPrefs and returns to the menu 15
 * seconds later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
    private UnityEngine.UI.Text TutorialText;   //text panel of currently active tutorial step

    private Avionics avionics;  //link to avionics
    /// <summary>
    /// Looked up once in Start; Update reads them every frame to test the conditions that advance
    /// pages.
    /// </summary>
    private Throttle throttle;
    private Aerodynamics Aerodynamics;
    private AutoPilot autoPilot;

    //Panel highlight game objects
    private GameObject cockpit_sounds;
    private GameObject BAT1;
    private GameObject engSel1;
    /// <summary>
    /// Highlight panels: page 2 shows all four, and pages 3 to 6 each show one after hiding the
    /// rest.
    /// </summary>
    private GameObject Panel_showCameraControls;
    private GameObject Panel_showBotLeft;
    private GameObject Panel_showBotRight;
    private GameObject Panel_showBot;

    /// <summary>
    /// Continue and Back buttons, hidden on pages that wait for a player action and shown again
    /// only on page 10.
    /// </summary>
    private GameObject BtnContinue;
    private GameObject BtnBack;
    /// <summary>
    /// Helper circles, fetched by name in Start and later hidden together by tag in
    /// DeactivateAllHelperCirles, or singly switched on by configureTutPage.
    /// </summary>
    private GameObject tuturialCirle_Up;
    private GameObject tutorialCircle_Engines;
    private GameObject tutorialCircle_FCU_speed;
    private GameObject tutorialCircle_FCU_alt;
    private GameObject tutorialCircle_FCU_hdg;
    private GameObject tutorialCircle_FCU_AutoPilotBTN;
    private GameObject tutorialCircle_FCU_speedBTN;
    
    //Checkpoint coordinates
    private Transform runwayCheckpointPOS;
    /// <summary>
    /// Compared with runwayCheckpointPOS every frame while page 11 is shown.
    /// </summary>
    private Transform aircraftPOS;

    /// <summary>
    /// Starts at 0, so the first NextPage call in Start shows page 1; after that it stays between 1
    /// and 18.
    /// </summary>
    int tutorialPage;
    /// <summary>
    /// Indexed by page number, so only indexes 1 to 18 are filled and 0 and 19 stay null.
    /// </summary>
    string[] tutText = new string[20];  //get texts of tutorial pages from here. 

    // Use this for initialization
    void Start()
    {
        // GameObject.Find returns only active objects, so every panel, button and circle named
        // here must be active when the scene loads; they are hidden only after these lookups.
        TutorialText = GameObject.Find("TutorialText").GetComponent<UnityEngine.UI.Text>();

        Panel_showCameraControls = GameObject.Find("Panel_showCameraControls");
        Panel_showBotLeft = GameObject.Find("Panel_showBotLeft");
        Panel_showBotRight = GameObject.Find("Panel_showBotRight");
        Panel_showBot = GameObject.Find("Panel_showBot");
        BtnBack = GameObject.Find("Button_back");
        BtnContinue = GameObject.Find("Button_continue");

        tuturialCirle_Up = GameObject.Find("tut_Img_Upper");
        tutorialCircle_Engines = GameObject.Find("tut_Img_Eng");

        tutorialCircle_FCU_speed = GameObject.Find("tutorialCircle_FCU_speed");
        tutorialCircle_FCU_alt = GameObject.Find("tutorialCircle_FCU_alt");
        tutorialCircle_FCU_hdg = GameObject.Find("tutorialCircle_FCU_hdg");
        tutorialCircle_FCU_AutoPilotBTN = GameObject.Find("tutorialCircle_FCU_AutoPilotBTN");
        tutorialCircle_FCU_speedBTN = GameObject.Find("tutorialCircle_FCU_speedBTN");

        // Kept so NextPage and PreviousPage can fetch its cockpit_sounds component to play the
        // click.
        this.cockpit_sounds = GameObject.Find("cockpit_sounds");

        // The object named STOP is the runway checkpoint that ends the taxi step on page 11.
        runwayCheckpointPOS = GameObject.Find("STOP").GetComponent<Transform>();
        // The aircraft is found by its ActiveAircraft tag rather than by name.
        aircraftPOS = GameObject.FindWithTag("ActiveAircraft").GetComponent<Transform>();

        avionics = FindObjectOfType<Avionics>();
        throttle = FindObjectOfType<Throttle>();
        Aerodynamics = FindObjectOfType<Aerodynamics>();
        autoPilot = FindObjectOfType<AutoPilot>();

        // Each entry is the text for the page with that index; the <b> and <color> tags are
        // rich-text markup for the UI Text.
        tutText[1] = "Hello pilot! \n\nIn this short tutorial you will be shown the key aspects of this game. Tap 'Continue' when you are ready.";
        tutText[2] = "These are the main game controls, visible at all times.";
        tutText[3] = "These are the <b>camera controls</b>. \n\n- Use the slider on the left to zoom in/out. \n- Use the right button to change camera. \n- Swipe on the screen to look around.";
        tutText[4] = "These are the main <b>aircraft controls</b>. \n\n - Use the joystick to control the aircraft when on ground or flight. Tap the aircraft nose icon to enable/disable pushback.";
        tutText[5] = "These are the <b>thrust</b> and <b>flap</b> controls. The throttle is on the left, flaps is on the right.";
        tutText[6] = "Here you can see the current state of your aircraft.";

        tutText[7] = "Great! We are now ready to start the aircraft. \n\n- Use the <b>camera controls</b> so you can see the upper panel. \n- Locate the <color=white>BAT</color> switches and click them.";
        tutText[8] = "As you may noticed, cockpit systems are now ON. Now we have to start the engines.\n\nLocate the engine switches on the pedestal. Look at the center panel of the cockpit.";
        tutText[9] = "You should hear the engines starting now. \n\n - It is time for pushback. Tap the pushback icon on the bottom left corner.";
        tutText[10] = "Notice that the pushback icon says ON. Steer the plane to the left, using the joystick. Look outside the window and locate the blue arrows, that lead to the runway. \n <b>Don't forget to deactivate pushback!</b>";

        tutText[11] = "<b>Follow the blue arrows and taxi to the runway.</b> \n\n- Apply a low amount of thrust (15% max). \n- Do not exceed 20 knots during taxi. \n- Apply <color=red>Brakes</color> to slow down if needed. \n(Tutorial will continue when you reach the runway checkpoint)";
        tutText[12] = "Ready for take-off?\n\n - Apply 50% <b>flaps</b> and <b>full thrust</b>.";
        tutText[13] = "\n <b>PULL UP !</b>\n\n- Continue your climb to 1500 feet.";
        tutText[14] = "Ok, now we will configure Autopilot and Autothrust! \n- Tap the speed indicator, and swipe left/right (without lifting your finger) to set the desired speed. \n - Set speed to <color=yellow>180</color> knots.";
        tutText[15] = "Desired speed set. Now activate the speed hold by tapping the <color=green>A/THR</color> button, so it turns green.";
        tutText[16] = "Good! Now set: \n\n- Altitude to <color=yellow>3000</color> feet. \n- Heading to <color=yellow>110</color> degrees.";
        tutText[17] = "Activate autopilot by tapping the Autopilot button.";
        tutText[18] = "Tutorial Completed! You will be returned to the main menu...";


        // Moves from page 0 to 1, which also plays a click and runs configureTutPage(1); that
        // falls to the default branch and hides all panel highlights.
        NextPage(); //Init first page in tutorial
        // Runs after every GameObject.Find above, because once hidden the circles could no longer
        // be found by name; FindGameObjectsWithTag also finds only active objects, so each circle
        // is caught while still visible.
        DeactivateAllHelperCirles();    //Deactivate helper circles (are activated during some tutorial steps)
    }

    //wrapper for configureTutPage method - executes on btn1 click
    public void NextPage()
    {
        // 18 is the last page, so once it is reached further calls do nothing, and the completion
        // steps on page 18 run only once.
        if (tutorialPage < 18) //18 main number of pages
        {
            tutorialPage++;
            // Text is set before configureTutPage so the page's text and highlights change on the
            // same call.
            TutorialText.text = tutText[tutorialPage];

            configureTutPage(tutorialPage);  //configures and updates images according to current tutorial page,                

            // The sound component is fetched on each call from the object found in Start.
            cockpit_sounds.GetComponent<cockpit_sounds>().playClickSound();
        }    
    }


    //back to last page in tutorial
    public void PreviousPage()
    {
        // Page 1 is the floor; calling this there does nothing.
        if (tutorialPage > 1) //more than minimum (beginning)
        {
            // configureTutPage is re-run for the earlier page, which only switches the objects
            // named in that page's branch.
            tutorialPage--;
            TutorialText.text = tutText[tutorialPage];            
            
            configureTutPage(tutorialPage);  //configures and updates images according to current tutorial page,                

            cockpit_sounds.GetComponent<cockpit_sounds>().playClickSound();
        }

    }

    // Update is called once per frame
    void Update()
    {
        //manage tutorial events here (when user needs to press battery)
        if (tutorialPage == 7)
        {
            // Checked every frame, so if the battery is already on when page 7 opens, the page is
            // passed on the very next frame.
            if(avionics.isBAT_On()) //battery on
            {
                NextPage();
            }
        }
        else if (tutorialPage == 8)
        {
            // Page 8 waits for the engines started through the pedestal switches.
            if (throttle.isEngineOn())
            {
                NextPage();
            }
        }
        else if (tutorialPage == 9)
        {
            // Page 9 waits for pushback; page 10 has no check here, so the player leaves it with
            // the Continue button.
            if (Aerodynamics.isPushBackActive())
            {
                NextPage();
            }
        }
        else if (tutorialPage == 11)
        {
            // Advances once the aircraft is within 100 world units of the STOP checkpoint.
            if(Vector3.Distance(runwayCheckpointPOS.position, aircraftPOS.position) < 100.0f)
            {
                NextPage();
            }
        }
        else if (tutorialPage == 12)
        {
            // Page 12 ends when forward speed passes 135 knots, moving on to the climb page.
            if(Aerodynamics.getForwardSpeedKnots() > 135.0f)
            {
                NextPage();
            }
        }
        else if (tutorialPage == 13)
        {
            // The climb page ends once altitude passes 950 feet.
            if (Aerodynamics.getAltitudeFeet() > 950.0f)
            {
                NextPage();
            }
        }
        else if (tutorialPage == 14)
        {
            // Both bounds are strict, so a set speed of 180.4 passes while 181 or 179 does not.
            if (autoPilot.setSPD < 181 && autoPilot.setSPD > 179)
            {
                NextPage();
            }
        }
        else if (tutorialPage == 15)
        {
            // Page 15 waits for A/THR to be switched on.
            if(autoPilot.isAutoThrustOn)
            {
                NextPage();
            }
        }
        else if (tutorialPage == 16)
        {
            // Altitude and heading must both sit in their windows on the same frame, e.g. ALT 3050
            // with HDG 110.5 passes, but ALT 3100 fails because the bound is strict.
            if (autoPilot.setALT > 2900 && autoPilot.setALT < 3100 && autoPilot.setHDG > 109 && autoPilot.setHDG < 111)
            {
                NextPage();
            }
        }
        else if (tutorialPage == 17)
        {
            // Engaging the autopilot moves to page 18, the completion page.
            if (autoPilot.isAutopilotOn)
            {
                NextPage();
            }
        }

        
     } //end update



    /***
     * Config panel highlight images for certain tutorial texts here
     */
     private void configureTutPage(int page)
    {        
        // Each branch switches only the objects it names; anything else keeps its state from
        // earlier pages, e.g. Panel_showBotLeft turned on at page 9 is still shown on page 10.
        if (page == 2) //tut page 2
        {
            EnableAllPanelHighlights();
        }
        else if (page == 3) //tut page 3
        {
            DeactivateAllPanelHighlights();
            Panel_showCameraControls.SetActive(true);
        }
        else if (page == 4) //tut page 4
        {
            DeactivateAllPanelHighlights();
            Panel_showBotLeft.SetActive(true);
        }
        else if (page == 5) //tut page 5
        {
            DeactivateAllPanelHighlights();
            Panel_showBotRight.SetActive(true);
        }
        else if (page == 6) //tut page 6
        {
            DeactivateAllPanelHighlights();
            Panel_showBot.SetActive(true);
        }
        else if (page == 7) //tut page 7
        {            
            // Buttons are hidden so that only the battery check in Update can leave page 7.
            DeactivateTutorialButtons();

            // The upper-panel circle stays visible until page 8 hides every helper circle.
            tuturialCirle_Up.SetActive(true);
        }
        else if (page == 8) //tut page 8
        {
            DeactivateTutorialButtons();
            DeactivateAllHelperCirles();

            // Shown after the other circles are hidden, so it is the only circle on page 8.
            tutorialCircle_Engines.SetActive(true);
        }
        else if (page == 9) //tut page 9
        {
            DeactivateTutorialButtons();
            DeactivateAllHelperCirles();
            // Reuses the bottom-left highlight to point at the pushback icon.
            Panel_showBotLeft.SetActive(true);
        }
        else if (page == 10) //tut page 10
        {
            // Page 10 has no condition in Update, so the buttons return and the player continues
            // by hand.
            ActivateTutorialButtons();

            DeactivateAllHelperCirles();
        }
        else if (page == 11) //tut page 11
        {
            DeactivateAllPanelHighlights();
            DeactivateAllHelperCirles();
            Panel_showBotRight.SetActive(true);

            // No later page shows the buttons again, so pages 11 to 17 advance only through
            // Update.
            DeactivateTutorialButtons();
        }
        else if (page == 13) //tut page 13 Pull Up!
        {
            // Page 12 has no branch of its own and falls to the default, so page 13 turns the
            // bottom-left panel back on.
            DeactivateAllPanelHighlights();
            Panel_showBotLeft.SetActive(true);
        }
        else if (page == 14) //tut page 14 - config AP and Throttle
        {
            DeactivateAllHelperCirles();
            // The circle is switched on after the others are hidden, so on pages 14, 15 and 17 one
            // circle marks the control to use.
            tutorialCircle_FCU_speed.SetActive(true);

        }
        else if (page == 15) //tut page 15
        {
            DeactivateAllHelperCirles();
            tutorialCircle_FCU_speedBTN.SetActive(true);
        }
        else if (page == 16) //tut page 16
        {
            DeactivateAllHelperCirles();

            // Page 16 shows two circles, since heading and altitude are set on the same page.
            tutorialCircle_FCU_hdg.SetActive(true);
            tutorialCircle_FCU_alt.SetActive(true);
        }
        else if (page == 17) //tut page 17
        {
            DeactivateAllHelperCirles();
            tutorialCircle_FCU_AutoPilotBTN.SetActive(true);
        }
        else if (page == 18) //tut page 18
        {
            DeactivateAllPanelHighlights();
            DeactivateTutorialButtons();
            DeactivateAllHelperCirles();

            // The completion icon is enabled directly; nothing in this class hides it again.
            GameObject.Find("IconTutCompleted").GetComponent<UnityEngine.UI.Image>().enabled = true;

            // Invoke calls exitTutorial by name after 15 seconds, giving the player time to read
            // the last text.
            Invoke("exitTutorial", 15.0f);
            // Written right away; exitTutorial later writes a separately named key,
            // isTutorialCompleted.
            PlayerPrefs.SetInt("TutorialCompleted", 1);
        }
        else
        {
            // Default for pages 1 and 12, which have no branch of their own.
            DeactivateAllPanelHighlights(); //default - deactivate all                                
        }
    }

    /// <summary>
    /// Hides only the four bottom and camera panels; helper circles and buttons are handled by
    /// other methods.
    /// </summary>
    private void DeactivateAllPanelHighlights()
    {
        Panel_showBot.SetActive(false);
        Panel_showBotLeft.SetActive(false);
        Panel_showBotRight.SetActive(false);
        Panel_showCameraControls.SetActive(false);
    }


    /// <summary>
    /// Used on pages where progress must come from a player action checked in Update.
    /// </summary>
    private void DeactivateTutorialButtons()
     {
        BtnBack.SetActive(false);
        BtnContinue.SetActive(false);
    }

    private void ActivateTutorialButtons()
    {
        BtnBack.SetActive(true);
        BtnContinue.SetActive(true);
    }
    
    /// <summary>
    /// Used only on page 2 to show every control area at once.
    /// </summary>
    private void EnableAllPanelHighlights()
    {
        Panel_showBot.SetActive(true);
        Panel_showBotLeft.SetActive(true);
        Panel_showBotRight.SetActive(true);
        Panel_showCameraControls.SetActive(true);
    }

    /// <summary>
    /// Hides circles by tag, so a circle must carry the tutorialCircleHelp tag to be hidden here.
    /// </summary>
    private void DeactivateAllHelperCirles()
    {
        GameObject[] helperCircles = GameObject.FindGameObjectsWithTag("tutorialCircleHelp");

        foreach(GameObject go in helperCircles)
        {
            go.SetActive(false);
        }        
    }

    //Back to main menu after tutorial has ended and appropriate message has been read
    private void exitTutorial()
    {        
        // The return to the start menu is left to Init's loadStartMenu, found in the scene when
        // the delay ends.
        FindObjectOfType<Init>().loadStartMenu();
        PlayerPrefs.SetInt("isTutorialCompleted", 1);
    }
    

} //end class
