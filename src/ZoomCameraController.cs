/*
 * Computes a camera position that frames every active tracked transform inside the valid ranges,
 * plus margins and a required y level. The centre of that box gives x and y, and z is pulled back
 * far enough for the box's width or height to fit the view, never nearer than minDistZ. When
 * locked, with no tracked transforms, or with none valid, a preset lock position is returned
 * instead.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ZoomCameraController {

    [Tooltip("Required y position, normally land's y-pos which must be included to be shown")]
    public float includedPosY;

    [HideInInspector]
    public bool isCameraLocked;

    [HideInInspector]
    public int lockCameraPosIndex;

    [Tooltip("Margin space on x, left and right, positive only")]
    public Vector2 marginX = new Vector2(4f, 4f);

    [Tooltip("Margin space on y, bottom and top, positive only")]
    public Vector2 marginY = new Vector2(2f, 8f);

    [Tooltip("Ignored any transform x position outside this range, to avoid zooming to a objects far away")]
    public Vector2 validPosX = new Vector2(-80f, 80f);

    [Tooltip("Ignored any y position outside this range, to avoid zooming to a objects keep dropping downward or too high")]
    public Vector2 validPosY = new Vector2(-15f, 100f);

    [Tooltip("Minimum z-distance from 0 toward negative, i.e. z <= -minZDist")]
    public float minDistZ = 10f;

    [Tooltip("Locked camera positions, only used when isCameraLocked=true")]
    public Vector3[] lockCameraPos = new Vector3[2]{new Vector3(0,9,-45f), new Vector3(0,0,-45f)};

    [HideInInspector]
    public List<Transform> objectsShown = new List<Transform>();

    /// <summary>
    /// Defaults used until SetDistRatioZ runs; they give the z distance needed per unit of width
    /// and per unit of height.
    /// </summary>
    private float _distRatioZFromX = 0.541f; 
    private float _distRatioZFromY = 0.866f;

    public void SetDistRatioZ(float fieldOfView, float aspect) {
        // This is the tangent of half the vertical angle. At 60 degrees it is about 0.577, so a
        // height of 1 needs a z distance of 0.866, and with aspect 1.6 a width of 1 needs 0.541.
        float val = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        _distRatioZFromY = 0.5f / val;
        _distRatioZFromX = _distRatioZFromY / aspect;
    }

    public Vector3 GetPosition() {
        // Read before the checks, so lockCameraPosIndex must be a valid index even when unlocked.
        Vector3 lockPos = lockCameraPos[lockCameraPosIndex];
        if (isCameraLocked || objectsShown.Count == 0) {
            return lockPos;
        }
        float minX = Mathf.Infinity;
        float maxX = Mathf.NegativeInfinity;
        float minY = Mathf.Infinity;
        float maxY = Mathf.NegativeInfinity;
        bool isSetup = false;
        for (int i=0, totalLen = objectsShown.Count; i<totalLen; i++) {
            // Null or inactive transforms are skipped but stay in the list.
            if (objectsShown[i] != null && objectsShown[i].gameObject.activeInHierarchy) {
                float xPos = objectsShown[i].position.x;
                float yPos = objectsShown[i].position.y;
                if (xPos < validPosX.x || xPos > validPosX.y) {
                    continue;
                }
                if (yPos < validPosY.x || yPos > validPosY.y) {
                    continue;
                }
                isSetup = true;
                minX = Mathf.Min(xPos, minX);
                maxX = Mathf.Max(xPos, maxX);
                minY = Mathf.Min(yPos, minY);
                maxY = Mathf.Max(yPos, maxY);
            }
        }
        // If none being shown, but has "object" to show
        if (!isSetup) {
            return lockPos;
        }
        minX -=  marginX.x;
        maxX +=  marginX.y;

        // Stretching the box to includedPosY keeps that level in view, e.g. objects at y 5 to 20
        // with it at 0 give 0 to 20 before margins.
        minY = Mathf.Min(minY, includedPosY);
        maxY = Mathf.Max(maxY, includedPosY);
        minY -=  marginY.x;
        maxY +=  marginY.y;

        // Camera center
        float newX = (minX + maxX) / 2f;
        // 0.6 of the way up instead of 0.5 lifts the centre above the midpoint, e.g. a span of 0 to
        // 10 gives 6 and -12 to 8 gives 0.
        float newY = minY + (maxY - minY) * 0.6f;

        // Distance
        float distZX = (maxX - minX) * _distRatioZFromX;
        float distZY = (maxY - minY) * _distRatioZFromY;

        // Negated because the camera sits on the negative z side; the larger distance fits both
        // axes, e.g. width 20 gives 10.82 and height 8 gives 6.93, so z is -10.82.
        float newZ = - Mathf.Max(minDistZ, Mathf.Max(distZX, distZY));
        return new Vector3(newX, newY, newZ);
    }

}
