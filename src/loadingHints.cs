/*
 * Shows one of five loading-screen tips, picked at random when the object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class loadingHints : MonoBehaviour
{
    // Start is called before the first frame update
    void Awake()
    {
        // Both arguments are ints, so Random.Range returns 0 to 4 with the upper bound excluded;
        // each value selects exactly one branch below.
        float rand = Random.Range(0, 5);
        if (rand < 1)
        {
            GetComponent<Text>().text = "Tip: When on ground, minimum amount of thrust is enough to get moving (15% max). Use the Brake when necessary.";
        }
        else if (rand < 2)
        {
            GetComponent<Text>().text = "Tip: When landing, keep your speed in between 130-150 knots. If you are too fast decrease thrust and apply flaps.";
        }
        else if (rand < 3)
        {
            GetComponent<Text>().text = "Tip: Be gentle with the controls. Some users find it easier to control the aircraft by tilting their phone, while other prefer the on-screen joystick.";
        }
        else if (rand < 4)
        {
            GetComponent<Text>().text = "Tip: Don't forget to extend the Landing Gear prior to landing!";
        }
        else if (rand < 5)
        {
            GetComponent<Text>().text = "Tip: Completing the tutorial will help you adapt quickly to the game mechanics.";
        }
    }
}
