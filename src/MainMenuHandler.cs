/*
 * Drives the start menu scene. On start it looks up the settings labels, shows the start menu,
 * fills the labels from GlobalSettings, shows the saved landing star ratings, applies the frame
 * rate and shows a banner ad. Button handlers do one of three things: swap which canvas is
 * visible, flip a GlobalSettings toggle and rewrite its label, or record a choice in
 * GlobalSettings. loadSelectedScene later reads those choices to pick a scene and load it
 * asynchronously.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuHandler : MonoBehaviour
{
   /// <summary>
   /// These labels sit on the settings canvas and are found by name in Start. Every Trigger method
   /// and ApplyCurrentMenuSettings writes into them, so Start must have run first.
   /// </summary>
   Text quality_setting;  // high  or low
   Text invert_setting;
   Text sound_setting;
   Text controlType_setting;

   /// <summary>
   /// Only the canvases listed here are hidden by DeactivateAllCanvases. The display methods find
   /// their target by name, so a canvas left out of this array stays visible when another one is
   /// shown.
   /// </summary>
   public Canvas[] Canvases = new Canvas[4]; //Star Menu, Settings and Chooser scene

    /////////////// METHODS ///////////////


   void Start(){
      //get GLOBAL settings UI Text objects:
     quality_setting = GameObject.Find("quality_setting").GetComponent<UnityEngine.UI.Text>();
     invert_setting = GameObject.Find("invertPitch_setting").GetComponent<UnityEngine.UI.Text>();
     sound_setting = GameObject.Find("sound_setting").GetComponent<UnityEngine.UI.Text>();
     controlType_setting = GameObject.Find("controlType_setting").GetComponent<UnityEngine.UI.Text>();

     displayMainMenu();
     // The labels must already be assigned above, because this call writes their text.
     ApplyCurrentMenuSettings();
     LoadAchievements();

     Application.targetFrameRate = GlobalSettings.TARGET_FRAMERATE; // <- apply framerate setting

     FindObjectOfType<NewAdManager>().ShowBanner();
   }



    /// <summary>
    /// Reads the best landing rating saved for each airport key and writes it as stars into that
    /// airport's label. A rating r picks entry r-1 from both arrays, so a stored 3 shows three
    /// yellow stars and a stored 5 shows five green stars.
    /// </summary>
    private void LoadAchievements()
    {
        // There are up to 5 stars to obtain for landing rating
        string[] star_text_arr = { "★", "★★", "★★★", "★★★★", "★★★★★" };
        Color[] stars_color = { Color.red,          // rating <= 1 is red 
                                Color.red,          // rating <= 2 is red 
                                Color.yellow,       // rating <= 3 is yellow
                                Color.green,        // rating <= 4 is green
                                Color.green };      // rating = 5 is green

        
        //get the top achievements for each location (max 5 stars each):
        int lgavRating = PlayerPrefs.GetInt("LGAV_LandingRatingStars");
        int omdbRating = PlayerPrefs.GetInt("OMDB_LandingRatingStars");
        int egccRating = PlayerPrefs.GetInt("EGCC_LandingRatingStars");
        int eddfRating = PlayerPrefs.GetInt("EDDF_LandingRatingStars");

        
        // GetInt returns 0 for a key that was never saved, so an airport with no landing keeps its
        // label unchanged. Stored values are expected to lie in 1..5 for the index below.
        if (lgavRating > 0)
        {

            Text textAthens = GameObject.Find("landingstars_athens").GetComponent<UnityEngine.UI.Text>();
            textAthens.text = star_text_arr[lgavRating-1];
            textAthens.color = stars_color[lgavRating-1];
        }

        //manchester
        if (egccRating > 0)
        {
            Text textManchester = GameObject.Find("landingstars_manch").GetComponent<UnityEngine.UI.Text>();
            textManchester.text = star_text_arr[egccRating-1];
            textManchester.color = stars_color[egccRating-1];
        }

        //dubai
        if (omdbRating > 0)
        {
            Text textDubai = GameObject.Find("landingstars_dubai").GetComponent<UnityEngine.UI.Text>();
            textDubai.text = star_text_arr[omdbRating-1];
            textDubai.color = stars_color[omdbRating-1];
        }

        //frankfurt
        if (eddfRating > 0)
        {
            Text textFrankfurt = GameObject.Find("landingstars_fra").GetComponent<UnityEngine.UI.Text>();
            textFrankfurt.text = star_text_arr[eddfRating-1];
            textFrankfurt.color = stars_color[eddfRating-1];
        }

    } //end method - Load Archievments



   /// <summary>
   /// Start calls this first so that only the start menu is showing. Unlike the other display
   /// methods, it plays no click sound.
   /// </summary>
   public void displayMainMenu() {
         DeactivateAllCanvases();
         GameObject.Find("Canvas_STARTMENU").GetComponent<Canvas>().enabled = true;
   }

   public void displaySettings() {
         DeactivateAllCanvases();
         GameObject.Find("Canvas_SETTINGS").GetComponent<Canvas>().enabled = true;
         GameObject.Find("Audio Source Button Click").GetComponent<AudioSource>().Play();
   }

   public void displayAchievements() {
         DeactivateAllCanvases();
         GameObject.Find("Canvas_ACHIEVEMENTS").GetComponent<Canvas>().enabled = true;
         GameObject.Find("Audio Source Button Click").GetComponent<AudioSource>().Play();
     } //end method

   public void displaySelectAircraft() {
         DeactivateAllCanvases();
         GameObject.Find("Canvas_SELECT AIRCRAFT").GetComponent<Canvas>().enabled = true;
         GameObject.Find("Audio Source Button Click").GetComponent<AudioSource>().Play();
   }
   public void displaySelectLocation() {
         DeactivateAllCanvases();
         GameObject.Find("Canvas_SELECT LOCATION").GetComponent<Canvas>().enabled = true;
         GameObject.Find("Audio Source Button Click").GetComponent<AudioSource>().Play();
   }
   public void displaySelectStartUp() {
         DeactivateAllCanvases();
         GameObject.Find("Canvas_SELECT START TYPE").GetComponent<Canvas>().enabled = true;
         GameObject.Find("Audio Source Button Click").GetComponent<AudioSource>().Play();
   }
   public void displaySelectDAYNIGHT() {
         DeactivateAllCanvases();
         GameObject.Find("Canvas_SELECT DAY/NIGHT").GetComponent<Canvas>().enabled = true;
         GameObject.Find("Audio Source Button Click").GetComponent<AudioSource>().Play();
   }

   /// <summary>
   /// Each display method calls this before enabling its own canvas. Doing it afterwards would hide
   /// the canvas just shown whenever that canvas is in the array.
   /// </summary>
   public void DeactivateAllCanvases() {
         for (int i = 0; i < Canvases.Length; i++) {
             Canvases[i].enabled = false;
         }
   }



   /// <summary>
   /// Toggles the stored flag, then reads it back so the label always matches the new value.
   /// </summary>
   public void TriggerInvertPitch() {
         GlobalSettings.TriggerInvertPitch();

         if (GlobalSettings.INVERTED_PITCH) {
              invert_setting.text = "on";
         } else {
              invert_setting.text = "off";
         }

   }

   public void TriggerSound() {
         GlobalSettings.TriggerSound();

         if (GlobalSettings.SOUND_ON) {
              sound_setting.text = "on";
              // AudioListener.volume is the global volume for all audio, so this mutes or restores
              // every sound at once.
              AudioListener.volume = 1;
         } else {
              sound_setting.text = "off";
              AudioListener.volume = 0;
         }
   }


   public void TriggerQuality() {

         GlobalSettings.Trigger_QualitySetting();
         if (GlobalSettings.QUALITY_SETTING == MyQualitySettings.High) {
               quality_setting.text = "High";
               // High uses two-sample anti-aliasing with full-resolution textures. Low turns
               // anti-aliasing off and sets masterTextureLimit to 1, which drops every texture to
               // its next smaller mipmap, half the width and height.
               QualitySettings.antiAliasing = 2;   // anti aliasing
               QualitySettings.masterTextureLimit = 0; // textures quality
         } else
         {
               quality_setting.text = "Low";
               QualitySettings.antiAliasing = 0;
               QualitySettings.masterTextureLimit = 1;
         }
   }


   public void TriggerControls() {
         GlobalSettings.TriggeControls();

         if (GlobalSettings.TILT_CONTROLS_ENABLED) {
              controlType_setting.text = "TILT PHONE";
         } else {
              controlType_setting.text = "ON-SCREEN JOYSTICK";
         }
   }



   /// <summary>
   /// Copies the current GlobalSettings values into the labels without changing any setting. Unlike
   /// the Trigger methods, it leaves anti-aliasing, the texture limit and the audio volume
   /// untouched.
   /// </summary>
   private void ApplyCurrentMenuSettings() {

     //QUALITY:
     if (GlobalSettings.QUALITY_SETTING == MyQualitySettings.High) {
               quality_setting.text = "High";
     } else
     {
               quality_setting.text = "Low";
     }

     //INVERT PITCH:
     if (GlobalSettings.INVERTED_PITCH) {
         invert_setting.text = "ON";
     } else {
         invert_setting.text = "OFF";
     }

     //SOUND:
     if (GlobalSettings.SOUND_ON) {
         sound_setting.text = "ON";
     } else {
         sound_setting.text = "OFF";
     }

     //CONTROLS:
     if (GlobalSettings.TILT_CONTROLS_ENABLED) {
         controlType_setting.text = "TILT PHONE";
     } else {
         controlType_setting.text = "ON-SCREEN JOYSTICK";
     }
   }





    /////////////// SCENE SELECTION METHODS ///////////////


   public void loadSelectedScene() {

     // Hides every listed canvas and the banner, then shows an interstitial before the scene
     // starts loading.
     DeactivateAllCanvases();
     FindObjectOfType<NewAdManager>().HideBanner();
     FindObjectOfType<NewAdManager>().ShowInterstitial();

     // The tutorial is its own scene whatever the start mode; then the multiplayer mode is checked
     // before the airports, since every airport has its own scene.
     if (GlobalSettings.SELECTED_LOCATION == LocationCode.Tutorial) {
          SceneManager.LoadSceneAsync("SceneTutorial");
     }
     else if (GlobalSettings.START_MODE == StartMode.MultiPlayer) {
          SceneManager.LoadSceneAsync("SceneMultiplayer");
     }
     else if (GlobalSettings.SELECTED_LOCATION == LocationCode.LGAV) {
          // If the location matches none of the branches here, no scene is loaded.
          SceneManager.LoadSceneAsync("SceneAthens");
     }
     else if (GlobalSettings.SELECTED_LOCATION == LocationCode.EDDF) {
          SceneManager.LoadSceneAsync("SceneFrankfurt");
     }
     else if (GlobalSettings.SELECTED_LOCATION == LocationCode.EGCC) {
          SceneManager.LoadSceneAsync("SceneManchester");
     }
     else if (GlobalSettings.SELECTED_LOCATION == LocationCode.OMDB) {
          SceneManager.LoadSceneAsync("SceneDubai");
     }

   }

   public void setSelectedLocation(LocationCode code) {
       GlobalSettings.setLocationTo(code);
   }

  public void setSelectedLocationTutorial() {
      GlobalSettings.setLocationTo(LocationCode.Tutorial);
   }



   public void setAircraftType_A320() {
      GlobalSettings.setAircraftType_A320();
   }

   public void setAircraftType_B737() {
      GlobalSettings.setAircraftType_B737();
   }



    public void StartAtGate() {
    GlobalSettings.StartAtGate();
    }

    public void StartMidAir() {
    GlobalSettings.StartMidAir();
    }

    public void StartMultiplayer() {
    GlobalSettings.ModeMultiplayer(); 
    }



   public void setTime_Day() {
       GlobalSettings.setTime_Day();
   }

   public void setTime_Night() {
       GlobalSettings.setTime_Night();
   }


    public void landingChallenge() {
       GlobalSettings.START_MODE = StartMode.LandingChallenge;
    }




    public void open_VRFsimPromo_URL() {
        Application.OpenURL("market://details?id=com.dalvaRix.VR_FlightSim");
    }


    // Called when user clicks "No - Thank you!" button at the STAR MENU
    // VR FLIGHT SIM game promotion dialog window
    public void Randomly_Display_VRFsim_Promo_Window() {

        // With two int arguments, Random.Range returns an int from 0 to 4, the upper bound
        // excluded. Only 0 and 1 are below 1.9, so the window opens on about two clicks in five.
        float random_number = UnityEngine.Random.Range(0, 5);
              
        if (random_number < 1.9f) {
            // If no canvas by that name exists in the scene, nothing is shown.
            if (GameObject.Find("Canvas_VR PROMOTION") != null) {
                GameObject.Find("Canvas_VR PROMOTION").GetComponent<Canvas>().enabled = true;
            }
        }
    }

} // end script
