/*
 * An empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }
}
