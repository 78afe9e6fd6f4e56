/*
 * Spawns a pooled flak effect on a timer, at a random point between the level's start and end x
 * and within 2 units of the start height. Each effect is parented to this object and given a
 * random scale between 2 and 4.
 */
using UnityEngine;

public class Flak : MonoBehaviour
{
    public GameObject flakEffect;
    float _nextFlak;
    const float _minDelay = 1;
    /// <summary>
    /// Minimum and maximum are both 1, so Random.Range returns 1 and a flak spawns once per second.
    /// </summary>
    const float _maxDelay = 1;

    void Start()
    {
        _nextFlak = Time.time + Random.Range(_minDelay, _maxDelay);
    }

    void Update()
    {
        if(Time.time >= _nextFlak)
        {
            SpawnFlak();
            _nextFlak = Time.time + Random.Range(_minDelay, _maxDelay);
        }
    }

    void SpawnFlak()
    {
        // Without a pool nothing spawns, but Update still moves the timer on.
        if(ObjectPool.GetInstance() != null)
        {
            GameObject go = ObjectPool.GetInstance().GetObjectForType(flakEffect.name, false);

            Vector3		pos;
            pos = new Vector3();
            pos.x = Random.Range(GameLogic.GetInstance().StartPoint.x, GameLogic.GetInstance().EndPoint.x);
            pos.y = Random.Range(GameLogic.GetInstance().StartPoint.y - 2, GameLogic.GetInstance().StartPoint.y + 2);

            go.transform.position = pos;
            go.transform.parent = gameObject.transform;
            go.transform.localScale = Vector3.one * Random.Range(2f, 4f);
            VFXUtils.PlayFVX(go);
        }
    }
}
