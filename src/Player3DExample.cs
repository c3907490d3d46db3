/*
 * Each frame, moves the object on the XZ plane, with vertical stick input mapped to forward, and
 * faces it along the movement at moveSpeed units per second.
 */
using UnityEngine;

public class Player3DExample : MonoBehaviour
{
    public Joystick joystick;

    public float moveSpeed = 8.0f;

    void Update()
    {
        Vector3 direction = Vector3.right * joystick.Horizontal + Vector3.forward * joystick.Vertical;

        if (direction != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(direction);
            transform.Translate(direction * moveSpeed * Time.deltaTime, Space.World);
        }
    }
}
