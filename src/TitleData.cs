/*
 * Draws distinct random indices for callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class TitleData
{
    private static Random random = new Random();
    /// <summary>
    /// Returns wantNum distinct values in [0, dataCount) in the order drawn, and an empty list for
    /// 0. A wantNum above dataCount makes the loop endless.
    /// </summary>
    public static List<int> RandomNum(int wantNum, int dataCount)
    {
        HashSet<int> numSet = new HashSet<int>();

        List<int> resultList = new List<int>();
        while (numSet.Count < wantNum)
        {
            int num = random.Next(0, dataCount);
            if (numSet.Add(num))
            {
                resultList.Add(num);
            }
        }
        return resultList;
    }
}
