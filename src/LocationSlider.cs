/*
 * Menu data for one airport location, created from the editor asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewLocation", menuName = "Location for Menu")]
public class LocationSlider : ScriptableObject
{
    public string displayName;
    public string description;
    public Texture locationImage;

    public LocationCode code;
}
