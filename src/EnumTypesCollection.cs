 /***
 *Enums definition.
 */

public enum LocationCode
{
    Tutorial,
    LGAV,
    OMDB,
    EGCC,
    EDDF
}
public enum MyQualitySettings
{
    High,
    Low
}

public enum JoystickMode
{
    AllAxis,
    Horizontal,
    Vertical
}

//Aircraft types
public enum AircraftType
{
    /// <summary>
    /// Reset_FCU_Colors gives A320 yellow FCU labels and every other type white.
    /// </summary>
    A320,
    B737,
}

/***
 * Different options on starting flight
 */
public enum StartMode
{
    Gate, //start at gate, from menu
    Air, //multiplayer, from air
    LandingChallenge, //start from runway, fly to airport
    SinglePlayer,
    MultiPlayer
}
