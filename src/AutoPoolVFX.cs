/*
 * Returns a particle effect to the object pool once it has finished, checking every half second
 * after enabling whether the system, children included, is still alive.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class AutoPoolVFX : MonoBehaviour 
{
    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    #region Coroutines

    IEnumerator CheckIfAlive()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        while (ps != null)
        {
            yield return new WaitForSeconds(0.5f);
            if (ps.IsAlive(true) == false)
            {
                ObjectPool.GetInstance().PoolObject(transform.gameObject);
            }
        }
    }
    #endregion
}
