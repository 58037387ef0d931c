/*
 * Turns the camera up and down and the player body sideways from mouse movement each frame, scaled
 * by sensitivity and frame time.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
    //mouse sensitivity
    public float mouseSensitivity = 100f;

    //body turned by the mouse
    public Transform playerBody;

    //camera pitch
    float xRotation;

    public void Update()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity * Time.deltaTime;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * Time.deltaTime;
        // Pitch is clamped to ±90° so the camera cannot turn past straight up or down.
        xRotation = Mathf.Clamp(xRotation - mouseY, -90f, 90f);
        transform.localRotation = Quaternion.Euler(xRotation, 0f, 0f);
        playerBody.Rotate(Vector3.up * mouseX);
    }
}
