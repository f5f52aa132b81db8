/*
 * After each frame's updates, keeps this object flat just above ground (y 0.01) directly under its
 * parent.
 */
using UnityEngine;

public class ArrowShadow : MonoBehaviour
{
    void LateUpdate()
    {
        transform.position			= new Vector3(transform.parent.position.x, 0.01f, transform.parent.position.z);
        transform.localRotation	= Quaternion.Euler(new Vector3(90,0,0));
    }
}
