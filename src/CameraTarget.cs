/*
 * Marks this object's position in the editor with a small yellow wire sphere.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour 
{
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, 0.25f);
    }
}
