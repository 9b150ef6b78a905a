/*
 * TestAction round-trips a testclass with i set to 2222 through LitJson, passes the JSON to
 * callback and then passes 1 and 2 to callback2.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HotfixCheck
{
    /// <summary>
    /// Marked async but awaits nothing, so it runs to the end synchronously.
    /// </summary>
    public static async void TestAction(string s, string s2, Action<int, int> callback2, Action<string> callback)
    {
        string json = LitJson.JsonMapper.ToJson(new testclass() { i = 2222 });
        LitJson.JsonMapper.ToObject<testclass>(json);
        callback(json);

        int first = 1;
        int second = first + 1;
        callback2(first, second);
    }

    public class testclass
    {
        public int i = 1;
    }
}
