/*
 * Turns a ulong into a short display string. Values under 1000 print as they are. Larger values
 * are divided by the matching power of 1000 and printed with two decimals and a suffix: K, M, B,
 * T, then aa and bb.
 */
using UnityEngine;

/// <summary>
/// 数字转换类
/// </summary>
public class NumberCol : Singleton<NumberCol>
{
	protected override void Init()
	{
		
	}

	protected override void UnInit()
	{
		
	}

    /// <summary>
    /// Rounding happens after the suffix is chosen, so 999999 becomes 999.999 and prints as
    /// "1000.00K", while 1234567 prints as "1.23M".
    /// </summary>
    public string NumberFormat(ulong value)
    {

        string dst = "0";
        if (value < 1000)
        {
            dst = value.ToString();
        }
        else if (value < 1000000)
        {
            dst = (value / 1000.0).ToString("f2") + "K";
        }
        else if (value < 1000000000)
        {
            dst = (value / 1000000.0).ToString("f2") + "M";
        }
        else if (value < 1000000000000)
        {
            dst = (value / 1000000000.0).ToString("f2") + "B";
        }
        else if (value < 1000000000000000)
        {
            dst = (value / 1000000000000.0).ToString("f2") + "T";
        } else if (value < 1000000000000000000)
        {
            dst = (value / 1000000000000000.0).ToString("f2") + "aa";
        }
        else if (value < 1000000000000000000000.0)
        {
            dst = (value / 1000000000000000000.0).ToString("f2") + "bb";
        }
        else
        {
            dst = (value / 1000000000000000000000.0).ToString("f2") + "cc";
        }

        return dst;
    }
}
