/*
 * Describes one planned shot: controlled marble, target unit, push direction and strength,
 * distance, angle and path points.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShotPlanDetail
{
    public int ctrlMarbleId;
    public int tarUnitId;
    public Vector3 forceDir;
    public float forceRate;
    public float dis;
    public float shotAngle;
    public List<Vector3> linePoints = new List<Vector3>();
}
