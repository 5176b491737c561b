/*
 * Records a shot's horizontal start and end velocity and whether it passed through a tornado or a
 * tunnel. reason checks the tornado first, so a shot marked both ways reads "Tornado shot".
 */
using System;
using UnityEngine;

/// <summary>
/// A shot's flight, from its start to where it hits.
/// </summary>
[Serializable]
public class BulletInfo
{
    public float startVelocityX;
    public float endVelocityX;
    public bool isThroughTornado;
    public bool isThroughTunnel;

    public string reason
    {
        get { return isThroughTornado ? "Tornado shot" : isThroughTunnel ? "Tunnel shot" : "Good shot"; }
    }

    public void SetStart(Vector3 pos, float velocityX, float powerRatio, float angle)
    {
        startVelocityX = velocityX;
        // Clearing both flags here lets one BulletInfo serve the next shot.
        isThroughTornado = false;
        isThroughTunnel = false;
    }

    public void SetEndVelocityX(float velocityX)
    {
        endVelocityX = velocityX;
    }

    public void SetThroughTornado()
    {
        isThroughTornado = true;
    }

    public void SetThroughTunnel()
    {
        isThroughTunnel = true;
    }
}
