using System;
using UnityEngine;

/***
 * In this class the input events are handled.
 * Touch input events control the Flight Control Unit buttons and set/descend values.
 * Some tasks are also managed from initial menu.
 */
public class TouchHandler : MonoBehaviour
{

    private Aerodynamics Aerodynamics;

    private UnityEngine.UI.Image SwipeLeftRightImage;   //the image ("Right" object) we want to change visibility
	private UnityEngine.UI.Image ClickHalo;
	private UnityEngine.UI.Text FCU_ALT;
	private UnityEngine.UI.Text FCU_SPD;
	private UnityEngine.UI.Text FCU_HDG;

	private Vector3 startPosition = Vector3.zero;   //Swipe start position
    private Vector3 endPosition = Vector3.zero;     //Swipe end position 
    private string swipeObject = string.Empty;

    private GameState GameStateInstance;

    /***
     * Camera control variables
     */
    private GameObject MainCamera;

    // Use this for initialization
    void Start()
    {
        // References are looked up once here. The FCU text labels stay unset until initFCU runs,
        // and this method runs it only when the battery is already on.
        Aerodynamics = FindObjectOfType<Aerodynamics>();
        GameStateInstance = FindObjectOfType<GameState>();

        SwipeLeftRightImage = GameObject.Find("SwipeLeft/Right").GetComponent<UnityEngine.UI.Image>();
		ClickHalo = GameObject.Find("ClickHalo").GetComponent<UnityEngine.UI.Image>();

		if (FindObjectOfType<Avionics>().isBAT_On()) { initFCU(); } //Initialize FCU on battery on

		MainCamera = GameObject.Find("Main Camera Cockpit");        
    }

    /***
     * Initialize FCU settings - display
     */
	public void initFCU()
	{
		FCU_HDG = GameObject.Find("FCU_HDG").GetComponent<UnityEngine.UI.Text>();
		FCU_SPD = GameObject.Find("FCU_SPD").GetComponent<UnityEngine.UI.Text>();
		FCU_ALT = GameObject.Find("FCU_ALT").GetComponent<UnityEngine.UI.Text>();
		print("SUCCESS: FCU initialized at TouchHandler!!");
	}

    // Update is called once per frame
    void Update()
    {
        // Touch input events handling
		if (Input.GetMouseButtonDown(0))
		{
            // The start point is taken on the press frame only. Every later held frame measures
            // its swipe from here, not from the previous frame.
            startPosition = Input.mousePosition;    // swipe left or right event start capturred
            endPosition = Vector3.zero;

            // Camera.main is the camera tagged MainCamera, which need not be the cockpit camera
            // rotated further down.
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;

			if (Physics.Raycast(r, out hit))
			{
                //Handle button presses in cockpit

                //Landing gear lever
				if (hit.collider.gameObject.name.Equals("LDG_GEAR_LEVER"))
					{
						// Switches are matched by the collider's GameObject name, so the scene
						// object names must stay exactly as written here.
						FindObjectOfType<LandingGear>().toggleLDGGear();
					}
                //ENGINE 1 start
				else if (hit.collider.gameObject.name.Equals("engStartSel"))
					{
						FindObjectOfType<Throttle>().toggleEngineStart();
					}
                //AUTO PILOT BUTTON
				else if (hit.collider.gameObject.name.Equals("SW_AP"))
					{
						FindObjectOfType<AutoPilot>().toggleAutoPilot();
					}
                //SPEED THR BUTTON
				else if (hit.collider.gameObject.name.Equals("SW_SPD"))
					{
						FindObjectOfType<AutoPilot>().toggleAutoTHR();
					}

                //FCU BUTTONS CLICK HANDLER
				if (hit.collider.gameObject.name.Equals("FCU_SPD"))
				{
                    swipeObject = "FCU_SPD";
                    SwipeLeftRightImage.enabled = true;     //show 'swipe left/right' help image                    
					
                    FCU_SPD.color = Color.red;          //highlight only the object we are interacting with                    					
					
                    ClickHalo.enabled = true;           //Show 'halo'
					ClickHalo.transform.position = Input.mousePosition;         //Transfer halo image on same X,Y position as our cursor location
				}
				else if (hit.collider.gameObject.name.Equals("FCU_HDG"))
				{
					SwipeLeftRightImage.enabled = true;     //show 'swipe left/right' help image
                    
					swipeObject = "FCU_HDG";
					FCU_HDG.color = Color.red;          //highlight only the object we are interacting with                    					
					
					ClickHalo.enabled = true;           //Show 'halo'
					ClickHalo.transform.position = Input.mousePosition;         //Transfer halo image on same X,Y position as our cursor location
													
				}
				else if (hit.collider.gameObject.name.Equals("FCU_ALT"))
				{
					swipeObject = "FCU_ALT";					
					SwipeLeftRightImage.enabled = true;     //show 'swipe left/right' help image                    
					
					FCU_ALT.color = Color.red;          //highlight only the object we are interacting with                    
					
					ClickHalo.enabled = true;           //Show 'halo'
					ClickHalo.transform.position = Input.mousePosition;         //Transfer halo image on same X,Y position as our cursor location				
				}
				else
				{                    
                    swipeObject = string.Empty;
                    SwipeLeftRightImage.enabled = false;    //hide 'swipe left/right' help image
					ClickHalo.enabled = false;              //hide ClickHalo help image

					// Wrapped because the FCU labels may still be unassigned before initFCU. Any
					// exception from the reset is dropped.
					try                                     //FCU: Reset text colors
					{
						Reset_FCU_Colors();
					}
					catch (Exception) { } //do nothing when fails
				}
			} //end RayCast			

		}
        //On mouse etc. SWIPE
		else if (Input.GetMouseButton(0))
            {
                //check swpieObject var to see just what we are interracting with here (which FCU btn had focus)
                if (swipeObject != string.Empty) //set/descend values with SWIPE left/right events
                {
                    // The pointer is held on a frame after the press, so the selected FCU value is
                    // adjusted from the horizontal swipe distance.
                    endPosition = Input.mousePosition;
                    print("swipe at x: " + endPosition.x);
                    // Vector3.zero is used as 'not set', so a pointer exactly at the screen origin
                    // is ignored.
                    if (startPosition != endPosition && startPosition != Vector3.zero && endPosition != Vector3.zero)
                    {
						// Distance is measured from the press point and applied on every held
						// frame. Keeping a finger 175 px right of the start adds 175/350 = 0.5 per
						// frame on SPD, about 0.39 on HDG, and 17.5 on ALT.
						float swipeDiff = endPosition.x - startPosition.x;
						float swipeYDiff = endPosition.y - startPosition.y;

						if (swipeDiff > 0 || swipeDiff < 0)
						{
							if(swipeYDiff >= -1.0f || swipeYDiff <= 1.0f)
							{
								// Direction picks Increase or Decrease. The step is passed as a
								// positive value in both cases.
								if (startPosition.x < endPosition.x)
								{
									if (swipeObject == "FCU_SPD")
									{
										FindObjectOfType<AutoPilot>().IncreaseSetSpeed(Mathf.Abs(swipeDiff/350.0f));
									}
									else if (swipeObject == "FCU_HDG")
									{
										FindObjectOfType<AutoPilot>().IncreaseSetHeading(Mathf.Abs(swipeDiff/450.0f));
									}
									else if (swipeObject == "FCU_ALT")
									{
										FindObjectOfType<AutoPilot>().IncreaseSetAltitude(Mathf.Abs(swipeDiff/10.0f));
									}
								}
								else
								{
									if (swipeObject == "FCU_SPD")
									{
										FindObjectOfType<AutoPilot>().DecreaseSetSpeed(Mathf.Abs(swipeDiff/350.0f));
									}
									else if (swipeObject == "FCU_HDG")
									{
										FindObjectOfType<AutoPilot>().DecreaseSetHeading(Mathf.Abs(swipeDiff/450.0f));
									}
									else if (swipeObject == "FCU_ALT")
									{
										FindObjectOfType<AutoPilot>().DecreaseSetAltitude(Mathf.Abs(swipeDiff/10.0f));
									}
								}
							}
						}					
						
						// Only endPosition is cleared. startPosition stays, so the step keeps
						// depending on the total distance from the press point.
						endPosition = Vector3.zero;
                    }
                }
                //and if we are not on any FCU buttons 
                else if( Mathf.Abs(startPosition.x - Screen.width/2) < 350.0f ) //so we get only cam inputs when x start is more less in middle
				{
                    endPosition = Input.mousePosition;                    
                    if (startPosition != endPosition && startPosition != Vector3.zero && endPosition != Vector3.zero)
                    {
                        float swipeDiff = endPosition.x - startPosition.x;
                        float swipeYDiff = endPosition.y - startPosition.y;

                        if (swipeDiff > 0 || swipeDiff < 0)
                        {
                            if (swipeYDiff >= -1.0f || swipeYDiff <= 1.0f)
                            {
                                
                                // Turn rate scales with distance from the press point and with
                                // deltaTime. 55 px right at 60 fps yaws about 55 / 5.5 / 60 ≈ 0.17
                                // degrees per frame about world up. Vertical distance pitches the
                                // same way.
                                MainCamera.transform.Rotate(Vector3.up * Time.deltaTime * (swipeDiff / 5.5f), Space.World);
                                MainCamera.transform.Rotate(-Vector3.right * Time.deltaTime * (swipeYDiff / 5.5f), Space.World);                                
                            }
                        }
                    }
                }
            }

            // This sits outside the press/hold chain so release is handled on the frame it
            // happens. It ends any FCU swipe and restores the label colours.
            if (Input.GetMouseButtonUp(0)) //finger lifted
            {
                swipeObject = string.Empty;
                SwipeLeftRightImage.enabled = false;
				ClickHalo.enabled = false;

				try                                      //FCU: Reset text colors
				{
					Reset_FCU_Colors();
				}
				catch (Exception) { } //do nothing when fails
			}

        }    //end touch event handling


    //Brake management
    public void ApplyBrake()
    {
        Aerodynamics.ApplyGroundBrake();
    }

    //Toggle pushback from button in cockpit
    public void TogglePushback()
    {
        Aerodynamics.triggerPushback();
    }


    //FCU: Brings the text setting labels to original color
    private void Reset_FCU_Colors()
    {
        // The idle label colour depends on the aircraft: A320 gets yellow, every other type white.
        if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) //Airbus
		{
			FCU_ALT.color = Color.yellow;
			FCU_HDG.color = Color.yellow;
			FCU_SPD.color = Color.yellow;
		}
		else //Boeing
		{
			FCU_ALT.color = Color.white;
			FCU_HDG.color = Color.white;
			FCU_SPD.color = Color.white;
		}
	}


    //sceneMenuStart:"Tap to start" button click
    public void TapToStart()
    {
        // Time.deltaTime is scaled by timeScale, so at 0 the camera swipe and other frame-based
        // motion would not move.
        Time.timeScale = 1;
        GameObject.Find("CanvasHUD").GetComponent<Canvas>().enabled = true; //enable HUD
		MyUtils.calibrateAccelerometer();    //calibrate usr accelerometer for joystick start position

        //Handle Tutorial text start
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "SceneTutorial")
        {
            // Unity calls Start on a component the first time it is enabled. If the tutorial was
            // disabled until now, its first page appears only after this tap.
            GameObject.Find("CanvasTutorial").GetComponent<Tutorial>().enabled = true;                        
        }
    }

    //sceneMenuStart: Quit to main menu btn click handler
    public void quitToMenu()
    {
		UnityEngine.SceneManagement.SceneManager.LoadScene("SceneStartMenu");
	}

    //Restarts current scene
    public void restartScene()
    {
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // Reloads by the active scene's name. The load is asynchronous, so the current scene keeps
        // running until it completes.
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
    }

}  //end class
