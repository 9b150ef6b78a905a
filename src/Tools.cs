/*
 * Static helpers that pick the indices of the largest values in an array, pick a random talk line,
 * measure seconds between times, and give the current Unix time in seconds.
 */
using System.Collections.Generic;
using BDFramework.Sql;
using Game.Data.Local;
using UnityEngine;

public class Tools
{

	/// <summary>
	/// 获取一个数组中前几个最大值的随机一个值  无下标区分
	/// </summary>
	/// <param name="num">前几</param>
	/// <returns></returns>
	public static int[] GetMaxIndex(float[] arr, int num)
	{
		// A zero or negative count returns an empty array.
		if(num <= 0)
		{
			return new int[0];
		}
		
		// 存的是下标
		int[] maxIdx = new int[num];

		//验证数据
		List<float> tempList = new List<float>(arr);

		float tempData;
		// Each round scans for the largest remaining value, then sets it to float.MinValue so the
		// next round finds the next one. The copy leaves arr unchanged. For {3, 7, 7, 1} and num 2
		// the result is {1, 2} or {2, 1}.
		for (int i = 0; i < num; i++)
		{
			tempData = float.MinValue;
			for (int j = 0; j < tempList.Count; j++)
			{
				//更新数组中的最大值
				if (tempData < tempList[j])
				{ 
					tempData = tempList[j];
					maxIdx[i] = j;
				}
				//有相等的
				else if (tempData == tempList[j])
				{
					// On a tie, the later index replaces the current pick with about even odds.
					if (Random.Range(0.0f, 1.0f) > 0.5f)
					{
						maxIdx[i] = j;
					}
				}
				
			}

			tempList[maxIdx[i]] = float.MinValue; //对数据查重
		}
		
		return maxIdx;
	}

	public static string SpeakInfo( int type )
	{
		var data = SqliteHelper.DB.GetTableRuntime()
			.Where($"talk_type = {type}")
			.FromAll<cfg_talk>("*");

		// The integer overload of Random.Range excludes its maximum, so the index falls in 0 to
		// Count-1. "|u" becomes a full-width space and "|n" becomes a newline.
		return data[Random.Range(0, data.Count)].talk.Replace("|u","　").Replace("|n", "\n");
	}

	/// <summary>
	/// 时间差-秒
	/// </summary>
	/// <param name="dateBegin">现在的时间</param>
	/// <param name="dateEnd">过去的时间</param>
	/// <returns></returns>
	public static int DateDiffSeconds( System.DateTime dateBegin, System.DateTime dateEnd )
	{
		System.TimeSpan ts1 = new System.TimeSpan(dateBegin.Ticks);
		System.TimeSpan ts2 = new System.TimeSpan(dateEnd.Ticks);
		// Duration makes the difference positive, so argument order does not matter. The cast
		// truncates, so 90.9 seconds gives 90.
		System.TimeSpan ts = ts1.Subtract(ts2).Duration();

		return (int)ts.TotalSeconds;
	}
	
	public static int DateDiffSeconds(System.DateTime dateBegin)
	{
		System.TimeSpan ts1 = new System.TimeSpan(dateBegin.Ticks);
		// The comparison uses local time, not UTC.
		System.TimeSpan ts2 = new System.TimeSpan(System.DateTime.Now.Ticks);
		System.TimeSpan ts = ts1.Subtract(ts2).Duration();

		return (int)ts.TotalSeconds;
	}

	/// <summary>
	/// 获取世界标准时间
	/// </summary>
	/// <returns></returns>
	public static string Unix()
	{
		// Seconds since the Unix epoch are taken from UTC time. Convert.ToInt64 rounds to the
		// nearest whole second.
		return System.Convert.ToInt64((System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
	}
}
