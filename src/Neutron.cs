/*
 * Moves the object around an ellipse centred on its local origin, with semi-axes width and height.
 * The angular speed is picked at random between 7 and 10 radians per second.
 */
using UnityEngine;

public class Neutron : MonoBehaviour {

    public int width;
    public int height;
    private float angle;
    private float angularVelocity;
    private Vector3 position;
    private float angularVelocityMin = 7;
    private float angularVelocityMax = 10;



    // Use this for initialization
    void Start () {
        // Only the stored z survives, because x and y are overwritten every frame.
        position = transform.localPosition;
        angularVelocity = Random.Range(angularVelocityMin, angularVelocityMax);
    }
	
	// Update is called once per frame
	void Update () {
        angle += angularVelocity*Time.deltaTime;
        if (angle >= Mathf.PI * 2f) {
            angle -= Mathf.PI * 2f;
        }
        position.x = width * Mathf.Cos(angle);
        position.y = height * Mathf.Sin(angle);
        transform.localPosition = position;
    }
}
