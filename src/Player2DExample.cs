/*
 * Each frame, moves the object in the XY plane along the joystick direction and turns its up axis
 * toward that direction, at moveSpeed units per second.
 */
using UnityEngine;

public class Player2DExample : MonoBehaviour
{
    public Joystick joystick;

    public float moveSpeed = 8.0f;

    void Update()
    {
        Vector3 direction = Vector3.right * joystick.Horizontal + Vector3.up * joystick.Vertical;

        if (direction != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(Vector3.forward, direction);
            transform.Translate(direction * moveSpeed * Time.deltaTime, Space.World);
        }
    }
}
