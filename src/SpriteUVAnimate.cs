/*
 * Scrolls the material texture at fixed U and V rates, after applying the sorting layer and order.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SpriteUVAnimate : MonoBehaviour
{
	
	public string sortingLayer = "Default";
	public int orderInLayer;
	
	public float uSpeedPerSecond;
	public float vSpeedPerSecond;
	
	private Renderer _mesh;
	
	// Use this for initialization
	void Start ()
	{
		_mesh = GetComponent<Renderer>();
		
		_mesh.sortingLayerName = sortingLayer;
		_mesh.sortingOrder = orderInLayer;
	}
	
	// Update is called once per frame
	void Update ()
	{
		float u = Time.time * uSpeedPerSecond;
		float v = Time.time * vSpeedPerSecond;
		
		// Keeps only the fractional part so offsets stay in [0,1); e.g. -1.75 becomes 0.25.
		u = u - Mathf.Floor(u);
		v = v - Mathf.Floor(v);
		
		_mesh.material.mainTextureOffset = new Vector2(u, v);
	}
}
