/*
 * Builds the flight scenes' object trees in code through the Build helpers, the way the editor
 * would hold them. Airport and Tutorial lay out the world and an Init object, while Multiplayer
 * lays out the world, one aircraft, MAIN's helpers and InitMultiplayer. Aircraft assembles a plane
 * from its Rigidbody root down to the cockpit levers, panel and monitors, and MainPrefab assembles
 * the helper scripts, cameras and HUD. Most scripts are added disabled, so they stay idle until
 * something enables them. The switch points in the static fields set where each collider box sits
 * on screen, so moving a point moves where a touch must land.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The flight scenes and the prefabs that Init instantiates. Switches that a touch can hit sit at
    /// the screen points named below.
    /// </summary>
    public static class FlightScenes
    {
        /// <summary>
        /// Screen points in pixels, each the centre of the 80-by-80 box that Switch builds. For
        /// GearLever that box spans x 260..340 and y 660..740.
        /// </summary>
        public static readonly Vector2 GearLever = new Vector2(300, 700), EngineStart = new Vector2(960, 200),
            FcuSpeed = new Vector2(600, 1000), FcuHeading = new Vector2(800, 1000), FcuAltitude = new Vector2(1000, 1000),
            AutoThrust = new Vector2(1200, 900), AutoPilot = new Vector2(1400, 900);

        /// <summary>
        /// An airport scene: Init, the ground at the gate's height, terrain, airport objects and ATC.
        /// </summary>
        public static void Airport(Airport airport)
        {
            // World lays out the ground and scene objects before Init is added. The night skybox
            // field is filled with a bare Material named SkyboxNight.
            World(airport);
            Obj("Init", null, typeof(Init)).GetComponent<Init>().skyboxNightMaterial = new Material { name = "SkyboxNight" };
        }

        static void World(Airport airport)
        {
            // The ground plane sits at the height of the gate's start position, so each airport
            // sets its own ground level here.
            Physics.groundHeight = airport.GateStartPosition.y;
            Obj("TERRAIN", null);
            Obj("Airport Objects", null);
            Obj("Airport Objects Static", null);
            // ATC carries the AudioSource. Clips then fills each public AudioClip field of
            // ATCRandomPart with a blank one-minute clip named after that field.
            GameObject atc = Obj("ATC", null, typeof(AudioSource));
            Clips(atc.AddComponent<ATCRandomPart>());
        }

        /// <summary>
        /// The tutorial at LGAV: the runway checkpoint STOP 200 m ahead of the gate, and the tutorial
        /// canvas whose script waits for TapToStart.
        /// </summary>
        public static void Tutorial()
        {
            Airport(GlobalSettings.LGAV);
            // The forward vector is rotated by the gate's start heading in degrees about y and
            // scaled to 200. With a heading of 90 the offset is about (200, 0, 0).
            Vector3 ahead = Quaternion.Euler(0, GlobalSettings.LGAV.GateStartRotation, 0) * Vector3.forward * 200f;
            // STOP gets no components, so only its position marks the checkpoint.
            Obj("STOP", null, GlobalSettings.LGAV.GateStartPosition + ahead);

            GameObject canvas = Obj("CanvasTutorial", null, typeof(Canvas));
            // Tutorial is added disabled, so it does not run until a script enables it.
            Disabled<Tutorial>(canvas);
            Text("TutorialText", canvas);
            foreach (string panel in new[] { "Panel_showCameraControls", "Panel_showBotLeft", "Panel_showBotRight", "Panel_showBot", "Button_back", "Button_continue" })
                Obj(panel, canvas, typeof(Image));
            // The seven circles share the tag tutorialCircleHelp, so they can be found together by
            // tag rather than by name.
            foreach (string circle in new[] { "tut_Img_Upper", "tut_Img_Eng", "tutorialCircle_FCU_speed", "tutorialCircle_FCU_alt", "tutorialCircle_FCU_hdg", "tutorialCircle_FCU_AutoPilotBTN", "tutorialCircle_FCU_speedBTN" })
                Obj(circle, canvas, typeof(Image)).tag = "tutorialCircleHelp";
            // The completion icon starts with its Image disabled, so it stays hidden until
            // enabled.
            Obj("IconTutCompleted", canvas, typeof(Image)).GetComponent<Image>().enabled = false;
        }

        /// <summary>
        /// The multiplayer scene at LGAV: the network has spawned the local player's chosen aircraft, MAIN's
        /// helpers stand in the scene, and InitMultiplayer takes Init's place.
        /// </summary>
        public static void Multiplayer()
        {
            // Multiplayer calls World rather than Airport, so no Init object is made.
            // InitMultiplayer takes its place, and the ground height and ATC are still set up.
            World(GlobalSettings.LGAV);
            // The selected type is built in its multiplayer form, as the local player.
            Aircraft(GlobalSettings.SELECTED_AIRCRAFT_TYPE, true);
            MainPrefab();
            Obj("InitMultiplayer", null, typeof(InitMultiplayer));
        }

        /// <summary>
        /// The helper scripts (held disabled until Init enables them), cameras, HUD, sliders and joysticks.
        /// </summary>
        public static GameObject MainPrefab()
        {
            GameObject main = Obj("MAIN", null);
            // Every helper script shares this one object and its single AudioSource.
            GameObject helper = Obj("HELPER_OBJECT", main, typeof(AudioSource));
            Disabled<GameState>(helper);
            Disabled<LandingGear>(helper);
            Disabled<Throttle>(helper);
            Disabled<Flaps>(helper);
            Disabled<TouchHandler>(helper);
            Disabled<AutoPilot>(helper);
            // The Joysticks reference is kept so the slider listeners below can forward changes to
            // it.
            Joysticks joysticks = Disabled<Joysticks>(helper);
            Disabled<cameraScript>(helper);
            Disabled<FIX_FLOATINGPOINT>(helper);
            // Clips reflects on its static type argument. Because Disabled<GPWS> returns GPWS,
            // GPWS's own public clip fields are the ones filled.
            Clips(Disabled<GPWS>(helper));
            Clips(Disabled<NewSoundEffects>(helper));

            // This camera carries the MainCamera tag, and the wing-view and cockpit cameras carry
            // the same tag.
            Obj("Main Camera Panoramic", main, typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
            Obj("CanvasIntroStart", main, typeof(Canvas));

            GameObject hud = Obj("CanvasHUD", main, typeof(Canvas));
            // Disabling the Canvas hides the HUD while its objects stay active.
            hud.GetComponent<Canvas>().enabled = false;
            foreach (string label in new[] { "HUD_speed", "HUD_alt", "HUD_hdg", "Text_Thrust%", "Text_Flaps%", "Text_GearStatus", "pushback_text" })
                Text(label, hud);
            // ALT_Up is a bare parent whose only child is the Image "down", so the object is
            // reached by the path ALT_Up/down.
            Obj("down", Obj("ALT_Up", hud), typeof(Image));
            // Each listener discards the new value v and only calls the matching Joysticks
            // handler. FlapSlider alone spans 0 to 4, and the other three span 0 to 1.
            Slider("ThrustSlider", hud, 0, 1, v => joysticks.OnThrustChange());
            Slider("ThrustSlider2", hud, 0, 1, v => joysticks.OnThrustChange2());
            Slider("FlapSlider", hud, 0, 4, v => joysticks.OnFlapChange());
            Slider("SpoilersSlider", hud, 0, 1, v => joysticks.OnSpoilersChange());
            // The left stick moves on all axes at (250, 250). The camera slider at (1700, 540)
            // moves only vertically.
            Stick("Fixed Joystick Left", hud, 250, 250, JoystickMode.AllAxis);
            Stick("Fixed Cam Slider", hud, 1700, 540, JoystickMode.Vertical);
            // The Right image under SwipeLeft and the ClickHalo both start with their Images
            // disabled.
            Obj("Right", Obj("SwipeLeft", hud), typeof(Image)).GetComponent<Image>().enabled = false;
            Obj("ClickHalo", hud, typeof(Image)).GetComponent<Image>().enabled = false;

            GameObject landing = Obj("CanvasLANDING", main, typeof(Canvas));
            // The four landing readouts start with their Text components disabled.
            foreach (string label in new[] { "Text_verticalVelocity", "Text_forwardVelocity", "Text_meanVertVelocity", "Text_landingRating" })
                Text(label, landing).enabled = false;
            return main;
        }

        /// <summary>
        /// The 200-pixel background and the 100-pixel handle are both centred at x, y, with the
        /// handle nested under the background. The FixedJoystick sits on a sibling object under
        /// parent and is wired to both RectTransforms.
        /// </summary>
        static void Stick(string name, GameObject parent, float x, float y, JoystickMode mode)
        {
            GameObject background = Rect(name + " Background", parent, x, y, 200);
            GameObject handle = Rect(name + " Handle", background, x, y, 100);
            FixedJoystick stick = Obj(name, parent, typeof(FixedJoystick)).GetComponent<FixedJoystick>();
            stick.background = (RectTransform)background.transform;
            stick.handle = (RectTransform)handle.transform;
            stick.joystickMode = mode;
        }

        /// <summary>
        /// An aircraft with its flight scripts held disabled until Init (or InitMultiplayer) enables them.
        /// </summary>
        public static GameObject Aircraft(AircraftType type, bool multiplayer)
        {
            // The root is named after the enum value, for example "A320", and holds the Rigidbody.
            GameObject aircraft = Obj(type.ToString(), null, typeof(Rigidbody));
            // In multiplayer the root is tagged MultiplayerAircraft and gets
            // AerodynamicsMultiplayer, marked as the local player. Otherwise it is tagged
            // ActiveAircraft and gets Aerodynamics. In both cases the script is added disabled.
            if (multiplayer)
            {
                aircraft.tag = "MultiplayerAircraft";
                Disabled<AerodynamicsMultiplayer>(aircraft).isLocalPlayer = true;
            }
            else
            {
                aircraft.tag = "ActiveAircraft";
                Disabled<Aerodynamics>(aircraft);
            }
            aircraft.AddComponent<MovableSurfaces>();
            GameObject gear = Obj("module_gear", aircraft);
            // Each of the four wheels sits 3 units below module_gear and carries a WheelCollider.
            foreach (string wheel in new[] { "wheel_left", "wheel_right", "wheel_leftF", "wheel_rightF" })
                Obj(wheel, gear, new Vector3(0, -3, 0), typeof(WheelCollider));
            // Only the A320 gets the brake, flap and aileron parent objects.
            if (type == AircraftType.A320)
                foreach (string surface in new[] { "a3brakel1-parent", "a3brakel2-parent", "flaps-parent", "flaps2-parent", "aileronL-parent" })
                    Obj(surface, aircraft);
            GameObject wingview = Obj("window_wingview", aircraft, new Vector3(-2.4f, -0.69f, -3.2f));
            GameObject wingCamera = Obj("Main Camera WingView", wingview, typeof(Camera), typeof(AudioListener));
            wingCamera.tag = "MainCamera";
            // The wing-view Camera starts disabled, while the cockpit camera added below keeps its
            // Camera enabled.
            wingCamera.GetComponent<Camera>().enabled = false;

            GameObject eng = Obj("ENG", aircraft, typeof(AudioSource));
            // ENG_handler and EngineThrustSound are added disabled and then have their clip fields
            // filled. ExteriorSoundEffects below is added enabled.
            Clips(Disabled<ENG_handler>(eng));
            Clips(Disabled<EngineThrustSound>(Obj("EngineThrustSound", aircraft)));
            Obj("AudioSource_Max", aircraft, typeof(AudioSource));
            Obj("AudioSource_Secondary", aircraft, typeof(AudioSource));
            Obj("Ground Wheels Roll", aircraft, typeof(AudioSource));
            Clips(Obj("Exterior Sounds", aircraft, typeof(AudioSource)).AddComponent<ExteriorSoundEffects>());

            // The cockpit sits at (0, 2, 15) from the aircraft root, and its name follows the
            // type, for example cockpit_A320.
            GameObject cockpit = Obj("cockpit_" + type, aircraft, new Vector3(0, 2, 15));
            cockpit.tag = "cockpit";
            Disabled<Avionics>(cockpit);
            Obj("Main Camera Cockpit", cockpit, typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
            Clips(Disabled<cockpit_sounds>(Obj("cockpit_sounds", cockpit, typeof(AudioSource))));
            Levers(cockpit, type);
            Panel(cockpit, type);
            Monitors(cockpit, aircraft, type);
            return aircraft;
        }

        /// <summary>
        /// Lever positions depend on the type. On the A320 the gear lever is at (10, 42.5, 30), and
        /// on other types at (-28.6, 60.5, 30).
        /// </summary>
        static void Levers(GameObject cockpit, AircraftType type)
        {
            bool a320 = type == AircraftType.A320;
            GameObject parts = Obj("MovableParts", cockpit);
            // Only the gear lever and the engine start selector get hit boxes, at GearLever and
            // EngineStart.
            Switch(Obj("LDG_GEAR_LEVER", parts, new Vector3(a320 ? 10 : -28.6f, a320 ? 42.5f : 60.5f, 30)), GearLever.x, GearLever.y);
            Obj("throttleLever", parts, new Vector3(0, 20, a320 ? 25 : 13));
            Switch(Obj("engStartSel", parts, new Vector3(-1.8f, 15.7f, 18.3f)), EngineStart.x, EngineStart.y);
            Obj("flaps", parts, new Vector3(5, 20, a320 ? 48 : -4));
            // Only types other than the A320 get the two yoke objects.
            if (!a320)
            {
                Obj("737_yoke1", parts);
                Obj("737_yoke2", parts);
            }
        }

        static void Panel(GameObject cockpit, AircraftType type)
        {
            GameObject panel = Obj("Panel", cockpit, typeof(Canvas));
            // Each of the five FCU and switch texts carries a hit box at its matching static
            // point.
            Switch(Text("FCU_SPD", panel).gameObject, FcuSpeed.x, FcuSpeed.y);
            Switch(Text("FCU_HDG", panel).gameObject, FcuHeading.x, FcuHeading.y);
            Switch(Text("FCU_ALT", panel).gameObject, FcuAltitude.x, FcuAltitude.y);
            Switch(Text("SW_SPD", panel).gameObject, AutoThrust.x, AutoThrust.y);
            Switch(Text("SW_AP", panel).gameObject, AutoPilot.x, AutoPilot.y);
            Text("BAT1", panel);
            Text("BAT2", panel);
            // The A320 shows gear state as the text LDG_GEAR, while other types use a red and a
            // green Image.
            if (type == AircraftType.A320)
            {
                Text("LDG_GEAR", panel);
            }
            else
            {
                Obj("LDG_GEAR_RED", panel, typeof(Image));
                Obj("LDG_GEAR_GREEN", panel, typeof(Image));
            }
        }

        static void Monitors(GameObject cockpit, GameObject aircraft, AircraftType type)
        {
            GameObject monitors = Obj("Canvas_Monitors", cockpit, typeof(Canvas));
            // These eleven labels are common to every type. The A320 adds EPR and flap labels, and
            // other types add fill Images.
            foreach (string label in new[] { "EGT1", "EGT2", "N1_1", "N1_2", "parkingBrake", "flightState", "nd_CurrentHdg", "PFD_CurrentALT", "PFD_CurrentSPD", "PFD_ApSel", "PFD_AthrSel" })
                Text(label, monitors);
            if (type == AircraftType.A320)
            {
                foreach (string label in new[] { "EPR1", "EPR2", "FlapSetting" })
                    Text(label, monitors);
            }
            else
            {
                foreach (string fill in new[] { "737_N1_fill1", "737_N1_fill2", "737_EGT_fill1", "737_EGT_fill2", "737_flap_fill" })
                    Obj(fill, monitors, typeof(Image));
            }
            // pfdScript is added enabled on a horizon object placed 5 units up within the monitors
            // canvas.
            Obj("horizon", monitors, new Vector3(0, 5, 0)).AddComponent<pfdScript>();
            GameObject radar = Obj("radar", monitors, typeof(Text));
            // radarScript gets the aircraft root object in its aircraft field.
            radar.AddComponent<radarScript>().aircraft = aircraft;
        }
    }
}
