/*
 * Holds one AI push: which marble, in which direction and how hard, with defaults for empty input.
 */
using UnityEngine;

public class AIDoBehavior
{
    public int marbleIndex;
    public Vector3 forceDir;
    public float forceRate;

    public AIDoBehavior(int marbleIndex, Vector3 forceDir, float forceRate)
    {
        this.marbleIndex = marbleIndex;
        this.forceDir = forceDir;
        // A zero direction becomes right and a rate of 0 or less becomes 0.03f, so every instance
        // can be applied.
        if (this.forceDir == Vector3.zero)
        {
            this.forceDir = Vector3.right;
        }
        this.forceRate = forceRate;
        if (this.forceRate <= 0)
        {
            this.forceRate = 0.03f;
        }
    }
}
