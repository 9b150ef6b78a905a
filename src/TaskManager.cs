/*
 * Runs a linear chain of guide tasks, using DataManager.Data.taskId to pick the row of
 * cfg_guidetask whose Id matches. CompleteAll checks whether any rows remain and tells Win_Info
 * when the chain has ended. Complete tests the current task's condition against player data and
 * sends Win_Info whether to show the red point. ShowTaskUI fills Pop_Task with the task text, the
 * reward and a button callback. The callback is GetReward when the task is complete and GoTo when
 * it is not. The fields nowWin, gotoWin and goodsId carry state from ShowTaskUI to those
 * callbacks, so ShowTaskUI must run before either callback fires.
 */
using System.Linq;
using BDFramework.Sql;
using BDFramework.UFlux;
using Game.Data.Local;
using UnityEngine;

public class TaskManager : BDFramework.Mgr.ManagerBase<TaskManager, TimerAttribute>
{
    /// <summary>
    /// These are the windows GoTo can open. ShowTaskUI picks one based on the task type.
    /// </summary>
    enum GotoWin
    {
        GameMain,
        Map,
        SchoolUpgrade_School,
        SchoolUpgrade_Teach,
        LayoutRoom_CR,
        CourseClassroom
    }

    /// <summary>
    /// This is the window the popup was opened from. GetReward passes it back to ShowTaskUI, and
    /// GoTo uses it as the return window for the upgrade screen.
    /// </summary>
    private BDFramework.UI.WinEnum nowWin;


    /// <summary>
    /// ShowTaskUI sets these while a task is unfinished, and GoTo reads them when the popup button
    /// is pressed.
    /// </summary>
    private GotoWin gotoWin;
    private int goodsId;
    /// <summary>
    /// Calling Complete here sends Win_Info its first red-point or end-of-chain state. The returned
    /// bool is ignored.
    /// </summary>
    public void OnInit()
    {
        BDebug.Log("任务初始化");
        Complete();
    }

    /// <summary>
    /// Closes Pop_Task once the chain has ended. CompleteAll has already told Win_Info about the end.
    /// </summary>
    public void ShowTaskUI( BDFramework.UI.WinEnum nowWin )
    {
        this.nowWin = nowWin;
        // True means taskId still points inside the table. For example, with 5 rows and taskId 5
        // the popup is closed instead.
        if (CompleteAll())
        {
            int taskId = DataManager.Data.taskId;
            var task = SqliteHelper.DB.GetTableRuntime()
                .Where($"Id = {taskId}")
                .From<cfg_guidetask>("*");
            
            Pop_Task.Msg msg_pop_task = new Pop_Task.Msg();
            msg_pop_task.msg = task.task_describe;
            msg_pop_task.reward = task.task_reward;
            // Besides choosing the callback, this call also refreshes the Win_Info red point.
            msg_pop_task.isComplete = Complete();

            if (msg_pop_task.isComplete)
            {
                msg_pop_task.callback = () => { GetReward(); };
            }
            else
            {
                msg_pop_task.callback = () => { GoTo(); };
                // Each TaskType picks a target window. Any other type keeps the gotoWin set by
                // an earlier task.
                switch ((TaskType) task.task_type)
                {
                    case TaskType.Classroom:
                        // A target is set only when the first element of task_goods is 1. The
                        // second element becomes the goods id that GoTo passes to Win_LayoutRoom.
                        if (task.task_goods[0] == 1)
                        {
                            gotoWin = GotoWin.LayoutRoom_CR;
                            goodsId = task.task_goods[1];
                        }
                        break;
                    case TaskType.Student:
                        gotoWin = GotoWin.GameMain;
                        break;
                    case TaskType.Study:
                        gotoWin = GotoWin.CourseClassroom;
                        break;
                    case TaskType.SchoolLevel:
                        gotoWin = GotoWin.SchoolUpgrade_School;
                        break;
                    case TaskType.CourseLevel:
                        gotoWin = GotoWin.SchoolUpgrade_Teach;
                        break;
                }
            }

            UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Pop_Task, msg_pop_task);
        }
        else
        {
            UIManager.Inst.CloseWindow(BDFramework.UI.WinEnum.Pop_Task);
        }
    }

    private void GetReward()
    {
        // The row is read before taskId is incremented, so the reward shown and granted belongs to
        // the task just finished.
        int taskId = DataManager.Data.taskId;
        var task = SqliteHelper.DB.GetTableRuntime()
            .Where($"Id = {taskId}")
            .From<cfg_guidetask>("*");

        // Advances before calling ShowTaskUI again, so the popup shows the next task, or closes
        // after the last one.
        DataManager.Data.taskId++;

        //任务奖励
        if (task.task_reward[0] == 1)
        {
            // The reward is added only when the first element of task_reward is 1. The tip below
            // shows the second element either way.
            DataManager.Inst.SetJYB(task.task_reward[1]);
        }

        // Reset before the next task is shown, so that a following Study task counts from zero.
        DataManager.Data.studyNum = 0;

        // This re-shows the popup from the same window the current one was opened from.
        ShowTaskUI(nowWin);
        Pop_Tips.Msg msg = new Pop_Tips.Msg();
        msg.type = 1;
        msg.msg = $"<color=#267B1D>+{task.task_reward[1]}</color>";
        UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Pop_Tips, msg);
    }

    private  void GoTo()
    {
        // All three messages are created and sent at the end. Only the one matching gotoWin gets
        // isShow set to true here; the others are sent without it being set.
        Win_GameMain.Msg_TaskGoto msg_gameMain = new Win_GameMain.Msg_TaskGoto();
        Win_Map.Msg_TaskGoto msg_map = new Win_Map.Msg_TaskGoto();
        Win_CourseClassroom.Msg_TaskGoto msg_classroom = new Win_CourseClassroom.Msg_TaskGoto();
        Win_Info.Msg msg_info = new Win_Info.Msg();
        switch (gotoWin)
        {
            case GotoWin.GameMain:
                msg_gameMain.isShow = true;
                break;
            case GotoWin.Map:
                msg_map.isShow = true;
                break;
            case GotoWin.CourseClassroom:
                msg_classroom.isShow = true;
                break;
            case GotoWin.SchoolUpgrade_School:
            case GotoWin.SchoolUpgrade_Teach:
                msg_info.nowWin = BDFramework.UI.WinEnum.Win_School_Upgrade;
                // Win_Info returns to the window that ShowTaskUI was called from.
                msg_info.returnWin = nowWin;
                UIManager.Inst.ShowWindow(BDFramework.UI.WinEnum.Win_School_Upgrade);
                Win_School_Upgrade.Msg_Task msg_task = new Win_School_Upgrade.Msg_Task()
                {
                    index = gotoWin == GotoWin.SchoolUpgrade_School ? 0 : 1
                };
                UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_School_Upgrade, msg_task);
                UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_Info, msg_info);
                break;
            case GotoWin.LayoutRoom_CR:
                // goodsId is the value ShowTaskUI stored from task_goods when it chose this
                // target.
                Win_LayoutRoom.Msg msg = new Win_LayoutRoom.Msg(BDFramework.UI.WinEnum.Win_CourseClassroom, CourseType.Classroom, goodsId);
                UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_LayoutRoom, msg);
                msg_info.nowWin = BDFramework.UI.WinEnum.Win_CourseClassroom;
                msg_info.returnWin = BDFramework.UI.WinEnum.Win_Map;
                UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_Info, msg_info);
                UIManager.Inst.ShowWindow(BDFramework.UI.WinEnum.Win_LayoutRoom);
                break;
        }
        
        UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_GameMain, msg_gameMain);
        UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_Map, msg_map);
        UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_CourseClassroom, msg_classroom);
        
        // The popup closes after every target, including a gotoWin value with no case above.
        UIManager.Inst.CloseWindow(BDFramework.UI.WinEnum.Pop_Task);
    }
    
    public bool Complete()
    {
        if (CompleteAll())
        {
            int taskId = DataManager.Data.taskId;
            var task = SqliteHelper.DB.GetTableRuntime()
                .Where($"Id = {taskId}")
                .From<cfg_guidetask>("*");
            
            Win_Info.Msg_Task msg = new Win_Info.Msg_Task();
            msg.isShowRedPoint = false;
            msg.isEndTask = false;

            switch ((TaskType) task.task_type)
            {
                case TaskType.Classroom:
                    // The red point shows if the player owns the goods whose id is the second
                    // element of task_goods. The first element is not checked here.
                    foreach (var goodsId in DataManager.Data.goods)
                    {
                        if (goodsId == task.task_goods[1])
                        {
                            msg.isShowRedPoint = true;
                            break;
                        }
                    }
                    break;
                case TaskType.Student:
                    // For example, 3 students against a student_num of 3 counts as complete.
                    msg.isShowRedPoint = DataManager.Data.studentList.Count >= task.student_num;
                    break;
                case TaskType.Study:
                    msg.isShowRedPoint = DataManager.Data.studyNum >= task.study_num;
                    break;
                case TaskType.SchoolLevel:
                    msg.isShowRedPoint = DataManager.Data.schoolLevel >= task.school_lv;
                    break;
                case TaskType.CourseLevel:
                    // The first element of class_lv is a 1-based course number, turned into a
                    // 0-based index. For class_lv {2, 5}, the course at index 1 must reach level
                    // 5.
                    msg.isShowRedPoint = DataManager.Inst.GetCourse(task.class_lv[0] - 1).level >= task.class_lv[1];
                    break;
            }

            UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_Info, msg);
            return msg.isShowRedPoint;
        }

        // When the chain has ended, CompleteAll has already sent isEndTask, and the task counts as
        // not complete.
        return false;
    }

    public bool CompleteAll()
    {
        int taskId = DataManager.Data.taskId;
        // Every row is loaded only so the rows can be counted.
        var task = SqliteHelper.DB.GetTableRuntime()
            .FromAll<cfg_guidetask>("*");

        if( taskId >= task.Count)
        {
            Win_Info.Msg_Task msg = new Win_Info.Msg_Task();
            msg.isEndTask = true;
            UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Win_Info, msg);
            return false;
        }

        return true;
    }
}
