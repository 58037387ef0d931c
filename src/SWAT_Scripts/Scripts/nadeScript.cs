/*
 * Launches a grenade along its forward direction with gravity on, as one impulse of throwForce.
 */
using UnityEngine;

public class nadeScript : MonoBehaviour
{
    //nade rigidbody
    public Rigidbody rb;

    //throw strength
    public float throwForce = 10f;

    public void Throw()
    {
        rb.useGravity = true;
        rb.AddForce(transform.forward * throwForce, ForceMode.Impulse);
    }
}
