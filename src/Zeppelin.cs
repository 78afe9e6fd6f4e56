/*
 * Drifts the airship sideways at moveSpeed while it bobs in a sine wave around its starting
 * height. After TriggerCrash it keeps drifting but sinks and turns toward a tilt, at a rotate
 * speed picked once between the min and max. Its sprite is tinted by the faction of the current
 * area.
 */
using UnityEngine;

public class Zeppelin : MonoBehaviour
{
	public float moveSpeed = 0.2f;
	public float floatAmplitude = 0.1f;
	public float crashSpeed = 0.5f;
	public float crashRotation = -30f;
	public float crashRotateSpeedMin = 1.0f;
	public float crashRotateSpeedMax = 15.0f;

	Vector3 _basePos;
	Quaternion _crashTo;
	private float _crashRotateSpeed;

	bool _isCrashing;

	// Use this for initialization
	void Start ()
	{
		_basePos = transform.position;
		_isCrashing = false;
		if(moveSpeed < 0)
		{
			// Mirrors the crash tilt when moveSpeed is negative, which is rightward travel.
			crashRotation = -crashRotation;
		}
		_crashTo = Quaternion.Euler(new Vector3(0, 0, -crashRotation));
		_crashRotateSpeed = Random.Range(crashRotateSpeedMin, crashRotateSpeedMax);

		// Falls back to area 01 when no UI controller exists.
		string areaID = "01";
		if (UIController.GetInstance() != null)
			areaID = UIController.GetInstance().GetAreaId();
		Faction.Type facType = Faction.GetFactionFromId(areaID);
		Color zepTint = Faction.GetZeppelinTint(facType);
		GetComponent<SpriteRenderer>().color = zepTint;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 pos = transform.position;

		float moveStep = moveSpeed * Time.deltaTime;
		pos.x -= moveStep;

		if(_isCrashing)
		{
			float crashStep = crashSpeed * Time.deltaTime;
			pos.y -= crashStep;

			//rotate to angle
			if (Time.deltaTime > 0)
			{
				transform.rotation = Quaternion.RotateTowards (transform.rotation, _crashTo, _crashRotateSpeed * Time.deltaTime);
			}

		} else {
			pos.y = _basePos.y + Mathf.Sin(Time.time) * floatAmplitude;
		}

		transform.position = pos;
	}

	public void TriggerCrash()
	{
		_isCrashing = true;	
	}
}
