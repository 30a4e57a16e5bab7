/*
 * Each frame, once its Animation has stopped while the object is still active, returns this object
 * to the "CardSpawner" pool.
 */
using UnityEngine;

public class Shouts : MonoBehaviour
{
    private void Update()
    {
        if (GetComponent<Animation>().isPlaying == false && gameObject.activeSelf == true)
        {
            PathologicalGames.PoolManager.Pools["CardSpawner"].Despawn(transform);
        }
    }
}
