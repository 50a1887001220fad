/*
 * Two static helpers: one formats a value in hundredths as a multiplier string through localized
 * templates, the other logs every loaded texture ranked by runtime memory with a running total.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Util
{
	/// <summary>
	/// Only the first decimal digit is kept: 250 gives (2, 5), 205 gives (2, 0), and 200 uses the
	/// whole-number template with 2; a negative remainder also takes the whole-number path.
	/// </summary>
	public static string GetMultiplierString(int value)
    {
        int mul = value / 100;
        int dec = value % 100;
        if (dec > 0)
            return string.Format(Localizer.LT("code.util.cs.1"), mul, dec / 10);
        else
            return string.Format(Localizer.LT("code.util.cs.2"), mul);
    }

    public static void PrintTextureUsages()
    {
        System.Type type = typeof(Texture);
        UnityEngine.Object[] array = Resources.FindObjectsOfTypeAll(type);
        List<UnityEngine.Object> list = new List<UnityEngine.Object>(array);

        // 메모리 소모량에 따라 소팅한다.
        list.Sort((UnityEngine.Object a, UnityEngine.Object b) =>
        {
            return Profiler.GetRuntimeMemorySize(a) - Profiler.GetRuntimeMemorySize(b);
        });


        StringBuilder sb = new StringBuilder(string.Empty);
        int acc = 0;
        
		// Walking the ascending list backwards prints the largest first; rank is list.Count - i,
		// so skipped "d_" textures still use up a rank number.
		for (int i = list.Count - 1; i >= 0; --i)
        {
            if (list[i].name.StartsWith("d_"))
                continue;

            acc += Profiler.GetRuntimeMemorySize(list[i]);

            sb.Append("#");
            sb.Append(list.Count - i);
            sb.Append(",");
            sb.Append(list[i].name);
            sb.Append(",");

            int size = Profiler.GetRuntimeMemorySize(list[i]);

            // Units step by 1000 with integer division, e.g. 2,500,000 bytes prints 2MB; the
            // running total is truncated the same way.
            if (size > 1000)
            {
                size /= 1000;

                if (size > 1000)
                {
                    size /= 1000;

                    sb.Append(size.ToString());
                    sb.Append("MB");
                }
                else
                {
                    sb.Append(size.ToString());
                    sb.Append("KB");
                }
            }
            else
            {
                sb.Append(size.ToString());
                sb.Append("B");
            }
            sb.Append(",");
            sb.Append(acc / 1000 / 1000);
            sb.Append("MB");
            sb.Append("\n");
        }

        Debug.Log("Rank,Name,Mem,Total\n" + sb.ToString());
    }
}
