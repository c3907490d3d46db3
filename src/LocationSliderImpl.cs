/*
 * Steps through four airport entries on the location menu with previous and next, showing the
 * current entry's image, description and name and passing its code to MainMenuHandler, which also
 * plays a click sound on each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocationSliderImpl : MonoBehaviour
{

    public LocationSlider LGAV, EDDF, OMDB, EGCC;

    static int NumOfAirports = 4;

    int currentAirport;
    Text LocDisplayTxt, LocDescr;
    RawImage LocImage;

    LocationSlider[] AirportsArray = new LocationSlider[NumOfAirports];

    // Start is called before the first frame update
    void Start()
    {
        LocImage = GameObject.Find("LocationImage").GetComponent<RawImage>();
        LocDescr = GameObject.Find("LocDescrTxt").GetComponent<Text>();
        LocDisplayTxt = GameObject.Find("LocDisplayTxt").GetComponent<Text>();

        // EDDF is shown first and sits at index 0, matching currentAirport's starting value of 0.
        setDisplayLocation(EDDF);

        AirportsArray[0] = EDDF;
        AirportsArray[1] = LGAV;
        AirportsArray[2] = OMDB;
        AirportsArray[3] = EGCC;
    }

    void setDisplayLocation(LocationSlider loc)
    {
        LocImage.texture = loc.locationImage;
        LocDescr.text = loc.description;
        LocDisplayTxt.text = loc.displayName;

        FindObjectOfType<MainMenuHandler>().setSelectedLocation(loc.code);

        // Play Audio
        GameObject.Find("Audio Source Button Click").GetComponent<AudioSource>().Play();
    }

    public void previous()
    {
        // The index stays within 0 to 3; presses past either end do nothing and play no sound.
        if (currentAirport > 0)
        {
            currentAirport--;
            setDisplayLocation(AirportsArray[currentAirport]);
        }
    }

    public void next()
    {
        if(currentAirport < (NumOfAirports - 1))
        {
            currentAirport++;
            setDisplayLocation(AirportsArray[currentAirport]);
        }
    }
}
