using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The main menu scene and the small joystick scene, as the editor would hold them.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// SceneStartMenu: the menu canvases, settings and achievement labels, location browser,
        /// ad service, click sound, ATC ambience, loading tip, menu camera and aircraft.
        /// </summary>
        public static void Build()
        {
            // Menu canvases; each object stays active and is hidden by disabling its Canvas.
            GameObject startMenu = Canvas("Canvas_STARTMENU", null);
            GameObject settings = Canvas("Canvas_SETTINGS", null);
            GameObject achievements = Canvas("Canvas_ACHIEVEMENTS", null);
            GameObject selectAircraft = Canvas("Canvas_SELECT AIRCRAFT", null);
            GameObject selectLocation = Canvas("Canvas_SELECT LOCATION", null);
            GameObject selectStartType = Canvas("Canvas_SELECT START TYPE", null);
            // Found as the path "Canvas_SELECT DAY/NIGHT": object "NIGHT" under "Canvas_SELECT DAY".
            GameObject selectDay = Obj("Canvas_SELECT DAY", null, typeof(RectTransform));
            GameObject dayNight = Canvas("NIGHT", selectDay);
            GameObject promotion = Canvas("Canvas_VR PROMOTION", null);
            promotion.GetComponent<Canvas>().enabled = false;

            // Settings labels, filled in by MainMenuHandler.Start.
            Text("quality_setting", settings);
            Text("invertPitch_setting", settings);
            Text("sound_setting", settings);
            Text("controlType_setting", settings);

            // Best landing stars per airport; "-" until a rating is stored.
            Text("landingstars_athens", achievements, "-");
            Text("landingstars_manch", achievements, "-");
            Text("landingstars_dubai", achievements, "-");
            Text("landingstars_fra", achievements, "-");

            MainMenuHandler menu = Obj("MainMenu", null, typeof(MainMenuHandler)).GetComponent<MainMenuHandler>();
            menu.Canvases = new Canvas[]
            {
                startMenu.GetComponent<Canvas>(),
                settings.GetComponent<Canvas>(),
                achievements.GetComponent<Canvas>(),
                selectAircraft.GetComponent<Canvas>(),
                selectLocation.GetComponent<Canvas>(),
                selectStartType.GetComponent<Canvas>(),
                dayNight.GetComponent<Canvas>(),
                promotion.GetComponent<Canvas>()
            };

            AudioSource click = Obj("Audio Source Button Click", null, typeof(AudioSource)).GetComponent<AudioSource>();
            click.clip = Clip("Click");
            click.playOnAwake = false;

            Obj("NewAdManager", null, typeof(NewAdManager));

            // Location browser: image, description and name, and the four airport assets.
            Obj("LocationImage", selectLocation, typeof(RawImage));
            Text("LocDescrTxt", selectLocation);
            Text("LocDisplayTxt", selectLocation);
            LocationSliderImpl slider = Obj("LocationSlider", selectLocation, typeof(LocationSliderImpl)).GetComponent<LocationSliderImpl>();
            slider.LGAV = Location("LGAV", "Athens", "Athens International Airport, Greece.", LocationCode.LGAV);
            slider.EDDF = Location("EDDF", "Frankfurt", "Frankfurt am Main Airport, Germany.", LocationCode.EDDF);
            slider.OMDB = Location("OMDB", "Dubai", "Dubai International Airport, United Arab Emirates.", LocationCode.OMDB);
            slider.EGCC = Location("EGCC", "Manchester", "Manchester Airport, United Kingdom.", LocationCode.EGCC);

            // ATC ambience: the menu plays its own clip from a random point.
            GameObject atc = Obj("ATC", null, typeof(AudioSource), typeof(ATCRandomPart));
            atc.GetComponent<AudioSource>().clip = Clip("ATC_Menu");
            ATCRandomPart atcPart = atc.GetComponent<ATCRandomPart>();
            atcPart.ATC_LGAV = Clip("ATC_LGAV");
            atcPart.ATC_KSFO = Clip("ATC_KSFO");

            // Loading tip: the Text comes first, loadingHints.Awake writes to it.
            Obj("LoadingHint", null, typeof(Text), typeof(loadingHints));

            // Background animation: camera and aircraft move forward each frame.
            GameObject camera = Obj("Menu Camera", null, new Vector3(0, 5, -30),
                typeof(Camera), typeof(AudioListener), typeof(MenuCameraAnimation));
            camera.tag = "MainCamera";
            Obj("Menu Aircraft", null, Vector3.zero, typeof(MenuAircraftAnim));
        }

        /// <summary>
        /// SceneJoystick: a floating joystick moving Player2D and a fixed joystick moving Player3D.
        /// </summary>
        public static void BuildJoystick()
        {
            GameObject canvas = Canvas("Canvas", null);
            FloatingJoystick floating = Joystick<FloatingJoystick>("Floating Joystick", canvas, 1500, 300);
            FixedJoystick fixedStick = Joystick<FixedJoystick>("Fixed Joystick", canvas, 300, 300);

            Obj("Player2D", null, typeof(Player2DExample)).GetComponent<Player2DExample>().joystick = floating;
            Obj("Player3D", null, typeof(Player3DExample)).GetComponent<Player3DExample>().joystick = fixedStick;
        }

        /// <summary>
        /// A screen-space UI object with an enabled Canvas.
        /// </summary>
        static GameObject Canvas(string name, GameObject parent)
        {
            return Obj(name, parent, typeof(RectTransform), typeof(Canvas));
        }

        static LocationSlider Location(string name, string displayName, string description, LocationCode code)
        {
            LocationSlider loc = ScriptableObject.CreateInstance<LocationSlider>();
            loc.name = name;
            loc.displayName = displayName;
            loc.description = description;
            loc.code = code;
            loc.locationImage = new Texture { name = name + "_image" };
            return loc;
        }

        /// <summary>
        /// A joystick with a background of 200 pixels at screen point x, y and a handle of 100 at its centre.
        /// </summary>
        static T Joystick<T>(string name, GameObject canvas, float x, float y) where T : Joystick
        {
            GameObject g = Obj(name, canvas, typeof(RectTransform), typeof(T));
            GameObject background = Rect("Background", g, x, y, 200);
            GameObject handle = Obj("Handle", background, Vector3.zero, typeof(RectTransform));
            ((RectTransform)handle.transform).sizeDelta = new Vector2(100, 100);

            T stick = g.GetComponent<T>();
            stick.background = (RectTransform)background.transform;
            stick.handle = (RectTransform)handle.transform;
            stick.handleLimit = 1f;
            stick.joystickMode = JoystickMode.AllAxis;
            return stick;
        }
    }
}
