/*
 * Keeps two independent sets of timers in one manager. Start and Stop handle keyed Timer_new
 * objects, and each of them runs its own coroutine that ticks once per real-time second. Loop,
 * Remove and RemoveAll handle Timer_old entries, which are kept in dic_timer and ordered by
 * list_keys. A single coroutine started in Init advances those entries by calling Update every
 * half real-time second. Both kinds count progress in whole ticks, and Init must run first because
 * it creates all the collections.
 */
using BDFramework;
using BDFramework.Mgr;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/*
 计时器
 */
public class TimerManager : ManagerBase<TimerManager, TimerAttribute>
{
    private class Timer_old
    {
        public float     time; //秒
        /// <summary>
        /// This is the count of Update calls, so it grows by 1 every half second.
        /// </summary>
        public float     t;    //进度
        public Action    action;
        public bool      isLoop;
        public void Action()
        {
            if (action != null)
            {
                action();
            }
        }
    }
    

    /// <summary>
    /// 计时器
    /// </summary>
    private class Timer_new
    {
        private string id;
        private float t; //进度

        private float      time; //每次上升时间 
        private Action     callback;
        private bool      isStop = false;
        private bool      isLoop;
        private bool      isLog;
        private IEnumerator routine;
        
        /// <summary>
        /// Resets all state, so each call starts a new countdown from zero.
        /// </summary>
        public void Init(string id, float time, Action callback, bool isLoop, bool isLog)
        {
            this.t      = 0;
            this.isStop = false;
            this.id     = id;
            this.isLoop = isLoop;
            this.time   = time;
            this.callback = callback;
            this.isLog    = isLog;
            this.routine    = IUpdate();
            BDLauncher.Inst.StartCoroutine(routine);
        }

        public void Stop()
        {
            // Only the first routine is stored. Later ticks run as new coroutines, so the isStop
            // flag is what ends the chain.
            BDLauncher.Inst.StopCoroutine(routine);
            isStop = true;
        }

        /// <summary>
        /// This waits one second, then fires or counts up and schedules the next tick. For time 2:
        /// tick 1 sets t to 1, tick 2 sets it to 2, and tick 3 fires, about three seconds in. A
        /// one-shot timer stops scheduling once it has fired.
        /// </summary>
        IEnumerator IUpdate()
        {
            yield return new WaitForSecondsRealtime(1f);
            if (!isStop)
            {
                if (t >= time)
                {
                    if( callback != null )
                        callback();
                    if (isLoop)
                    {
                        t = 0;
                        IEnumeratorTool.StartCoroutine(IUpdate());
                    }
                }
                else
                {
                    IEnumeratorTool.StartCoroutine(IUpdate());
                    t++;
                }
            }
            if (isLog)
            {
                // The log reads id, then t/time.
                BDebug.Log(string.Format("计时器：{0} {2}/{1}", id, time, t));
            }
        }
    }

    /// <summary>
    /// Holds the Start timers by key. Its timers keep running through RemoveAll.
    /// </summary>
    private Dictionary<string, Timer_new> dic_timer_new;
    /// <summary>
    /// Gives Update a fixed order over dic_timer. Loop and Remove keep it in step with that
    /// dictionary.
    /// </summary>
    private List<string> list_keys;

    private Dictionary<string, Timer_old> dic_timer;

    public override void Init()
    {
        base.Init();
        
        BDebug.Log("计时器初始化");
        dic_timer_new = new Dictionary<string, Timer_new>();
        list_keys     = new List<string>();
        dic_timer     = new Dictionary<string, Timer_old>();
        BDLauncher.OnAppPause += OnApplicationPause;
        // Drives the Loop timers.
        IEnumeratorTool.StartCoroutine(IUpdate());
    }
    private void OnApplicationPause()
    {
        
    }

    /// <summary>
    /// 开始计时器
    /// </summary>
    /// <param name="time">执行间隔</param>
    /// <param name="callback">到时间执行的回调</param>
    /// <param name="isLoop">true循环 false一次</param>
    /// <param name="isLog">是否打印</param>
    public void Start(string key, float time, Action callback, bool isLoop = false,  bool isLog = false)
    {
        //防止重复开启
        if (dic_timer_new.ContainsKey(key))
        {
            // Starting an existing key stops and replaces the old timer.
            dic_timer_new[key].Stop();
            dic_timer_new.Remove(key);
        }

        // A time of zero or less fires after the first one-second wait.
        time = (time <= 0)?(0):(time);
        Timer_new timer = new Timer_new();
        timer.Init(key, time, callback, isLoop, isLog);

        dic_timer_new.Add(key, timer);
    }

    public void Stop(string key)
    {
        if (dic_timer_new.ContainsKey(key))
        {
            dic_timer_new[key].Stop();
            dic_timer_new.Remove(key);
        }
    }


    /// <summary>
    /// 循环
    /// </summary>
    /// <returns></returns>
    IEnumerator IUpdate()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        Update();
        IEnumeratorTool.StartCoroutine(IUpdate());
    }

    /// <summary>
    /// 间隔
    /// </summary>
    private void Update()
    {
        // For time 4, t reaches 4 on the fifth call, which fires about 2.5 seconds after Loop.
        for( int i=0; i < list_keys.Count;i++ )
        {
            string key = list_keys[i];

            if( dic_timer[key].t >= dic_timer[key].time )
            {
                dic_timer[key].Action(); //执行
                // The action may have removed its own key, so the entry is checked again.
                if (dic_timer.ContainsKey(key))
                {
                    if( dic_timer[key].isLoop )
                    {
                        dic_timer[key].t = 0;
                    }
                    else
                    {
                        Remove(key);
                        // The next key has moved into this place.
                        i--;
                    }

                }
            }
            else
            {
                dic_timer[key].t += 1;
            }
        }
    }


    /// <summary>
    /// 注册
    /// </summary>
    /// <param name="key"></param>
    /// <param name="time"></param>
    /// <param name="action"></param>
    /// <param name="isLoop"></param>
    public void Loop(string key, float time, Action action, bool isLoop = false )
    {
        // A duplicate key only logs an error, and the first timer stays.
        if( !dic_timer.ContainsKey( key ) )
        {
            list_keys.Add(key);

            Timer_old t = new Timer_old();
            t.time = time;
            t.action = action;
            t.isLoop = isLoop;
            dic_timer.Add(key, t);
        }
        else
        {
            BDebug.LogError("计时器已存在:" + key);
        }
    }

    public void Remove( string key )
    {
        if (dic_timer.ContainsKey(key))
        {
            dic_timer.Remove(key);
        }

        // Keys are unique because of the check in Loop, so stopping at the first match is enough.
        for( int i=0; i < list_keys.Count; i++ )
        {
            if( list_keys[i] == key )
            {
                list_keys.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveAll()
    {
        // Only Loop timers are cleared. Timers made by Start keep running.
        dic_timer.Clear();
        list_keys.Clear();
    }
}
