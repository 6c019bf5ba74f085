/*
 * Moves the object each frame by device tilt. The x and y acceleration, scaled to length 1 if
 * longer and then doubled, are multiplied by speed and direction, optionally swapped between axes,
 * clamped against the min and max bounds and applied per second.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    public Vector2 speed = new Vector2(2f, 2f);
    public Vector2 direction = new Vector2(-1f, 0f);
    public float minX = -0.8f;
    public float minY = -0.8f;
    public float maxX = 0.8f;
    public float maxY = 0.8f;
    public bool horizontalMoveVertical = false;

    void Update()
    {

        float inputX;
        float inputY;

        Vector3 accel = new Vector3(0, 0, 0);
        accel.x = Input.acceleration.x;
        accel.y = Input.acceleration.y;
        // Normalizing only above length 1 keeps each input within -2..2 after doubling; (0.6, 0.8)
        // is kept, while (3, 4) becomes (0.6, 0.8).
        if (accel.sqrMagnitude > 1.0f)
        {
            accel.Normalize();
        }

        inputX = accel.x * 2;
        inputY = accel.y * 2;

        float movementX = speed.x * direction.x * inputX;
        float movementY = speed.y * direction.y * inputY;

        if (horizontalMoveVertical == true)
        {
            movementX = speed.x * direction.x * inputY;
            movementY = speed.y * direction.y * inputX;
        }

        // The clamp uses the step before deltaTime scaling; e.g. x at 0.7, max 0.8 and step 0.5
        // gives 0.1, which deltaTime then shrinks further.
        if (movementX + transform.position.x > maxX)
        {
            movementX = maxX - transform.position.x;
        }

        if (movementX + transform.position.x < minX)
        {
            movementX = minX - transform.position.x;
        }

        if (movementY + transform.position.y > maxY)
        {
            movementY = maxY - transform.position.y;
        }

        if (movementY + transform.position.y < minY)
        {
            movementY = minY - transform.position.y;
        }

        Vector3 movement = new Vector3(
            movementX,
            movementY,
            0f );

        movement *= Time.deltaTime;

        transform.Translate(movement);
    }
}
