/*
 * Stateless maths helpers: planar and 3D distances, percentage rolls, direction angles, points
 * offset from a position or spread around a circle, random picks from int lists, an in-place
 * descending quicksort and list repetition. Randomness comes from UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MathTool
{
    /// <summary>
    /// 求两点的距离
    /// </summary>
    public static float GetDistance(int fromX, int fromY, int toX, int toY)
    {
        float dx = toX - fromX;
        float dy = toY - fromY;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    public static float GetDistance(Vector3 from, Vector3 to)
    {
        float dx = to.x - from.x;
        float dy = to.y - from.y;
        float dz = to.z - from.z;
        return Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
    }

    public static float GetDistanceIgnoreY(Vector3 from, Vector3 to)
    {
        float dx = to.x - from.x;
        float dy = to.z - from.z;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    public static float GetDistanceIgnoreZ(Vector3 from, Vector3 to)
    {
        float dx = to.x - from.x;
        float dy = to.y - from.y;
        return Mathf.Sqrt(dx * dx + dy * dy);
    }

    public static bool GetHundredRateResult(float rate)
    {
        return GetHundredRateResult((int)(rate * 100));
    }

    public static bool GetHundredRateResult(int rate)
    {
        // Random.Range with int bounds excludes the maximum, so the roll is 1..100 and rate 25
        // succeeds 25 times in 100. Rate 0 or less never succeeds, and 100 or more always does.
        // The float overload truncates rate × 100, so 0.257 becomes 25.
        return Random.Range(1, 101) <= rate;
    }

    // 获取方向向量对应的Z轴角度
    public static float GetAngleToZ(Vector2 Dir)
    {
        // 57.29578 is 180/π, turning atan2's radians into degrees before the 90° offset. (1,0)
        // gives 90 and (0,1) gives 180.
        return 57.29578f * Mathf.Atan2(Dir.y, Dir.x) + 90f;
    }

    // 获取发射玻璃珠的新坐标
    public static Vector3 GetForceMarblePoint(Vector3 origin, Vector3 tar)
    {
        // Vector3.Angle is unsigned (0–180), so each component's sign is restored below from the
        // relative positions. For points sharing z, the result lies on the line from tar through
        // origin, 0.408 (0.204 × 2) beyond origin. For example, origin (1,1) and tar (0,0) give
        // 45° and about (1.289, 1.289).
        float angle = 0f;

        if (origin.x >= tar.x) { angle = Vector3.Angle(origin - tar, Vector3.right); }
        else { angle = Vector3.Angle(origin - tar, Vector3.left); }

        var x = Mathf.Cos(angle * Mathf.Deg2Rad) * 0.204f * 2;
        var y = Mathf.Sin(angle * Mathf.Deg2Rad) * 0.204f * 2;

        if (origin.y <= tar.y) { y = -y; }
        if (origin.x <= tar.x) { x = -x; }

        // 计算该点显示坐标
        return new Vector3(origin.x + x, origin.y + y, origin.z);
    }

    public static Vector3 GetMarbleSidePoint(Vector3 origin, Vector3 tar)
    {
        // Returns an offset of length 0.204, not a position, with z 0. x is never negative because
        // the sine of a 0–180 angle is not negative. tar one unit right of origin gives 180° and
        // (0, -0.204, 0).
        float angle = 0f;

        if (tar.y >= origin.y) { angle = Vector3.Angle(tar - origin, Vector3.left); }
        else { angle = Vector3.Angle(tar - origin, Vector3.right); }

        var x = Mathf.Sin(angle * Mathf.Deg2Rad) * 0.204f;
        var y = Mathf.Cos(angle * Mathf.Deg2Rad) * 0.204f;

        return new Vector3(x, y, 0);
    }

    // 使用圆的参数方程，将N等分圆周上每个点的坐标求出来
    public static List<Vector3> GetPointInCircle(Vector3 orginPos, float r, int count)
    {
        // x uses sine and y cosine, so points start at the top and go clockwise. Count 4 with r 1
        // around the origin gives (0,1), (1,0), (0,-1), (-1,0). z is always 0, and a count of 0 or
        // less returns an empty list.
        var radian = Mathf.Deg2Rad * (360f / count);
        var result = new List<Vector3>();

        for (int i = 0; i < count; i++)
        {
            // 根据半径和等分数量，求出每个弧度，将新坐标加入结果集合中
            var x = orginPos.x + r * Mathf.Sin(radian * i);
            var y = orginPos.y + r * Mathf.Cos(radian * i);
            result.Add(new Vector3(x, y, 0));
        }
        return result;
    }

    // 随机列表
    public static List<int> GetRandomList(List<int> data, int count)
    {
        var resultList = new List<int>();
        var randomTempIdx = new List<int>();
        int currCount, currRandom;

        // Indices are drawn without replacement, so no position of data is used twice, though
        // equal values can still repeat. count is capped at data.Count, so data [5,6,7] with count
        // 5 gives a shuffle of all three. data is not changed.
        for (int i = 0; i < data.Count; i++) { randomTempIdx.Add(i); }

        currCount = count < data.Count ? count : data.Count;

        // 初始化随机列表
        for (int i = 0; i < currCount; i++)
        {
            currRandom = Random.Range(0, randomTempIdx.Count);
            resultList.Add(data[randomTempIdx[currRandom]]);
            randomTempIdx.RemoveAt(currRandom);
        }

        return resultList;
    }

    // 随机列表 - 数量不足时随机重复补充
    public static List<int> GetRandomList_NoRepeat(List<int> data, int count)
    {
        var resultList = new List<int>();
        var randomTempIdx = new List<int>();
        int currRandom;

        for (int i = 0; i < data.Count; i++) { randomTempIdx.Add(i); }

        // autio is how many picks exceed data.Count. With data [5,6,7] and count 5 it is 2, so a
        // shuffle of all three is followed by two picks that may repeat any value.
        var autio = count - randomTempIdx.Count;

        int endIndex = count < randomTempIdx.Count ? count : randomTempIdx.Count;

        // 初始化随机列表
        for (int i = 0; i < endIndex; i++)
        {
            currRandom = Random.Range(0, randomTempIdx.Count);
            resultList.Add(data[randomTempIdx[currRandom]]);
            randomTempIdx.RemoveAt(currRandom);
        }

        if (autio > 0)
        {
            for (int i = 0; i < autio; i++)
            {
                currRandom = Random.Range(0, data.Count);
                resultList.Add(data[currRandom]);
            }
        }

        return resultList;
    }

    // 快排
    public static void QuickSort(List<int> list, int originStart, int originEnd)
    {
        // Sorts in place, descending, over the inclusive range originStart..originEnd, so a full
        // sort is QuickSort(list, 0, list.Count - 1). The value at originStart is the pivot and
        // moves with each swap, and isRight flips to switch which side advances until start meets
        // end at the pivot's place. For example, [1,3,2] becomes [2,3,1], then [2,3] becomes
        // [3,2].
        if (originStart < originEnd)
        {
            var start = originStart;
            var end = originEnd;
            int temp;

            bool isRight = true;

            while (start < end)
            {
                try
                {
                    if (list[start] < list[end])
                    {
                        temp = list[start];
                        list[start] = list[end];
                        list[end] = temp;
                        isRight = !isRight;
                    }
                }
                catch (System.Exception e)
                {
                    CustomDebug.LogError(e.Message);
                }

                if (isRight)
                {
                    --end;
                }
                else
                {
                    ++start;
                }
            }
            QuickSort(list, originStart, end - 1);
            QuickSort(list, start + 1, originEnd);
        }
    }

    public static List<int> MultiList(List<int> marbles, int multi)
    {
        // Concatenates marbles multi times in order: [1,2] with 3 gives [1,2,1,2,1,2]. A multi of
        // 0 or less gives an empty list.
        var newData = new List<int>();

        for (int i = 0; i < multi; i++)
        {
            newData.AddRange(marbles);
        }
        return newData;
    }

    public static List<Vector3> GetCirclePos(Vector3 center, float length, int count)
    {
        var list = new List<Vector3>();
        // Unlike GetPointInCircle, x uses cosine and y sine, so the first point is right of center
        // and the rest go counter-clockwise.
        var divideAngle = 360f / count;

        for (float i = 0; i < count; i++)
        {
            var x = center.x + length * Mathf.Cos(i * divideAngle * Mathf.Deg2Rad);
            var y = center.y + length * Mathf.Sin(i * divideAngle * Mathf.Deg2Rad);
            list.Add(new Vector3(x, y, 0));
        }
        return list;
    }
}
