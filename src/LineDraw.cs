/*
 * Keeps a list of line segments on the LineDraw singleton, each a LineDetail of start, end and
 * colour.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineDraw : SingletonMono<LineDraw>
{
    List<LineDetail> lines = new List<LineDetail>();

    /// <summary>
    /// Stores the reference itself, so later changes to data show in the list.
    /// </summary>
    public void AddLine(LineDetail data)
    {
        lines.Add(data);
    }

    public void ClearLine()
    {
        lines.Clear();
    }
}

public class LineDetail
{
    public Vector3 start;
    public Vector3 end;
    public Color color;

    public LineDetail(Vector3 start, Vector3 end, Color color)
    {
        this.start = start;
        this.end = end;
        this.color = color;
    }
}
