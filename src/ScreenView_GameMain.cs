/*
 * When the screen starts, it marks itself loaded and builds a list of integers from 2 up to one
 * less than the number of WinEnum names. It loads those windows asynchronously and moves the
 * loading slider as each one finishes. After the last window loads, it shows the info and main
 * windows, initializes the task, AD and event-trace managers, and starts the main background
 * music. Exiting only clears IsLoad; the two update hooks do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BDFramework.ScreenView;
using BDFramework.Mgr;
using BDFramework.UI;
using BDFramework.UFlux;


/// <summary>
/// 进入游戏
/// </summary>
[ScreenView((int)Game.ScreenViewEnum.GameMain)]
public class ScreenView_GameMain : IScreenView
{
    /// <summary>
    /// Screen名字
    /// </summary>
    public int Name { get; private set; }
    /// <summary>
    /// 是否加载完成
    /// </summary>
    public bool IsLoad { get; private set; }
    /// <summary>
    /// 开始
    /// </summary>
    public void BeginInit()
    {
        Debug.Log("进入游戏模块");

        // IsLoad becomes true as soon as loading starts, not when the asynchronous load completes.
        IsLoad = true;

        List<int> loadList = new List<int>();
        // With 10 names, count is 10 and the loop adds 2 through 9, which is eight window ids.
        int count = Enum.GetNames(WinEnum.Win_Main.GetType()).Length;
        for (int i = 2; i <= count-1; i++)
        {
            loadList.Add(i);
        }

        UIManager.Inst.AsyncLoadWindows(loadList, (allCount, curTaskCount) =>
        {
            // The fraction is done over total, for example 3 of 8 gives 0.375.
            Win_Loading.Ins.SetSlider($"加载：{curTaskCount}/{allCount}", curTaskCount * 1.0f / allCount);
            // The windows and managers are set up only once, on the callback that reports the
            // final task.
            if (allCount == curTaskCount)
            {
                UIManager.Inst.ShowWindow(WinEnum.Win_Info, null, UILayer.Center);
                UIManager.Inst.ShowWindow(WinEnum.Win_GameMain);
                //初始化
                TaskManager.Inst.OnInit();
                ADManager.Inst.OnInit();
                EventTraceManager.Inst.OnInit();
                MusicManager.Inst.Play(ClipEnum.BGM_Main);
            }
        });
    }
    /// <summary>
    /// 结束
    /// </summary>
    public void BeginExit()
    {
        IsLoad = false;

    }
    /// <summary>
    /// 数据更新
    /// </summary>
    /// <param name="delta"></param>
    public void Update(float delta)
    {

    }
    /// <summary>
    /// 固定帧更新
    /// </summary>
    /// <param name="delta"></param>
    public void FixedUpdate(float delta)
    {

    }
}
