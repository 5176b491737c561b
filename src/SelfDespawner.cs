using System.Collections;
using UnityEngine;

/// <summary>
/// Despawns its object some seconds after it is enabled, unless stopped.
/// </summary>
public class SelfDespawner : MonoBehaviour
{
    public float seconds = 3f;

    void OnEnable()
    {
        StartCoroutine(DespawnCoroutine());
    }

    public void Stop()
    {
        StopAllCoroutines();
    }

    IEnumerator DespawnCoroutine()
    {
        yield return new WaitForSeconds(seconds);
        ObjectsGenerator.DespawnBullet(transform);
    }
}
