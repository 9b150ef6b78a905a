/*
 * Runs the shared info bar window: it shows JYB, SW and student counts from DataManager.Data, owns
 * a game main and a course sub-window, and forwards most incoming messages to one of them. OnMsg
 * must arrive first for each screen, since it stores nowWin and returnWin, which set the return
 * button, the bottom panel and the open sub-windows, and which later handlers read when routing
 * timer and update messages. The return button and Msg_Return both close nowWin and show
 * returnWin.
 */
using System;
using BDFramework.UFlux;
using BDFramework.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
[UI((int)WinEnum.Win_Info, "Windows/Win_Info")]
public class Win_Info : AWindow
{
	public class Msg_UpdateInfo:UIMsgData
	{
		public bool isUpdate;
		public WinEnum msgWin;
		public int   tarStatus;
	}
	
	public class Msg:UIMsgData
	{
		public WinEnum returnWin;
		public WinEnum nowWin;
	}

	public class Msg_SubWinCourse : UIMsgData
	{
		public int tarStatus;
		public Action onClickCallback;
	}

	public class Msg_Task : UIMsgData
	{
		/// <summary>
		/// 当前任务是否完成
		/// </summary>
		public bool isEndTask;
		/// <summary>
		/// 是否显示红点
		/// </summary>
		public bool isShowRedPoint;
	}
	
	public class Msg_Ad:UIMsgData
	{
		public bool isShowBtn { get; private set; }
		
		public Msg_Ad(bool isShowBtn = false)
		{
			this.isShowBtn = isShowBtn;
		}
	}

	public class Msg_Timer : UIMsgData
	{
		public bool isStart;
		public float time;
	}
	
	public class Msg_Return:UIMsgData
	{
		
	}
	private enum SubType
	{
		None,
		All,
		GameMain,
		Course,
	}

	private WinEnum returnWin;
	private WinEnum nowWin;
	[TransformPath("base/top/btn_return")]
	private Transform obj_returnBtn;
	[TransformPath("base/bottom")]
	private Transform obj_bottom;
	[TransformPath("base/top/infos/JYB/txt_num")]
	private JumpingNumberTextComponent txt_JYBNum;
	[TransformPath("base/top/infos/SW/txt_num")]
	private JumpingNumberTextComponent txt_SWNum;
	[TransformPath("base/top/infos/student/txt_num")]
	private UnityEngine.UI.Text txt_studentNum;
	public Win_Info(string path) : base(path)
	{
	}
	
	public override void Init()
	{
		base.Init();
		RegisterSubWindow(new SubWin_Info_GameMain(Transform.Find("content/SubWin_GameMain")));
		RegisterSubWindow(new SubWin_Info_Course(Transform.Find("content/SubWin_Course")));
		// Init seeds the jumping number texts with the current values; SetMsg later calls Play
		// with new values when an update arrives.
		txt_JYBNum.Init(DataManager.Data.JYB);
		txt_SWNum.Init(DataManager.Data.SW);
		txt_studentNum.text=DataManager.Data.studentList.Count.ToString();
	}

	public override void Close()
	{
		base.Close();
	}

	private void SetMsg()
	{
		txt_JYBNum.Play(DataManager.Data.JYB);
		txt_SWNum.Play(DataManager.Data.SW);
		txt_studentNum.text=DataManager.Data.studentList.Count.ToString();
	}
	[ButtonOnclick("base/top/btn_return", true)]
	private void Btn_return()
	{
		// Closes whichever window OnMsg last reported as current, then reopens the stored return
		// window on the bottom layer; both fields hold their default value until OnMsg runs.
		UIManager.Inst.CloseWindow(nowWin);
		UIManager.Inst.ShowWindow(returnWin, null, UILayer.Bottom);
	}

	private void OpenSubWin(SubType subType)
	{
		// None closes both sub-windows, All opens both, and GameMain or Course opens that one and
		// closes the other.
		switch (subType)
		{
			case SubType.None:
				GetSubWindow<SubWin_Info_GameMain>().Close();
				GetSubWindow<SubWin_Info_Course>().Close();
				break;
			case SubType.All:
				GetSubWindow<SubWin_Info_GameMain>().Open();
				GetSubWindow<SubWin_Info_Course>().Open();
				break;
			case SubType.GameMain:
				GetSubWindow<SubWin_Info_GameMain>().Open();
				GetSubWindow<SubWin_Info_Course>().Close();
				break;
			case SubType.Course:
				GetSubWindow<SubWin_Info_GameMain>().Close();
				GetSubWindow<SubWin_Info_Course>().Open();
				break;
			
		}
	}

	[UIMessageListener]
	private void OnMsgUpdateInfo(Msg_UpdateInfo msg)
	{
		if (msg.isUpdate)
		{
			SetMsg();
			// The course sub-window only gets the target status when the sender is the window
			// currently shown; the numbers are refreshed either way.
			if (nowWin == msg.msgWin)
			{
				SubWin_Info_Course.Msg_UpdateInfo msg_UpdateInfo = new SubWin_Info_Course.Msg_UpdateInfo();
				msg_UpdateInfo.tarStatus = msg.tarStatus;
				GetSubWindow<SubWin_Info_Course>().SendMessage(msg_UpdateInfo);
			}
		}
	}
	[UIMessageListener]
	private void OnMsg(Msg msg)
	{
		returnWin = msg.returnWin;
		nowWin = msg.nowWin;
		// The bottom panel is shown by default, and only the cases below that hide it set it to
		// zero; a window not listed keeps the return button and sub-windows as the previous
		// message left them.
		obj_bottom.localScale=Vector3.one;
		switch (nowWin)
		{
			case WinEnum.Win_GameMain:
			case WinEnum.Win_Map:
			 	obj_returnBtn.localScale=Vector3.zero;
			 	OpenSubWin(SubType.GameMain);
				break;
			case WinEnum.Win_CourseClassroom:
				obj_returnBtn.localScale=Vector3.one;
				OpenSubWin(SubType.All);
				break;
			case WinEnum.Win_StudentsList:
				obj_returnBtn.localScale=Vector3.one;
				// Opened from the main screen or the map, the student list shows no bottom panel
				// and no sub-window; opened from elsewhere, such as the classroom, only the course
				// sub-window opens.
				if (returnWin == WinEnum.Win_GameMain|| returnWin == WinEnum.Win_Map)
				{
					obj_bottom.localScale=Vector3.zero;
					OpenSubWin(SubType.None);
				}
				else
				{
					OpenSubWin(SubType.Course);
				}
				break;
			case WinEnum.Win_StudentInfo:
			case WinEnum.Win_LayoutRoom:
				obj_returnBtn.localScale=Vector3.one;
				obj_bottom.localScale=Vector3.zero;
				OpenSubWin(SubType.None);
				break;
			case WinEnum.Win_CourseNursery:
			case WinEnum.Win_StudyGarden:
			case WinEnum.Win_School_Upgrade:
				obj_returnBtn.localScale=Vector3.one;
				obj_bottom.localScale=Vector3.zero;
				OpenSubWin(SubType.None);
				break;
		}
		// The game main sub-window gets both window ids after every OnMsg, even when it was just
		// closed.
		SubWin_Info_GameMain.Msg msg_GameMain = new SubWin_Info_GameMain.Msg();
		msg_GameMain.nowWin = msg.nowWin;
		msg_GameMain.returnWin = msg.returnWin;
		GetSubWindow<SubWin_Info_GameMain>().SendMessage(msg_GameMain);
	}

	[UIMessageListener]
	private void OnMsg_SubWinCourse(Msg_SubWinCourse msg)
	{
		SubWin_Info_Course.Msg msg_SubWinCourse = new SubWin_Info_Course.Msg();
		// nowWin comes from the last OnMsg, not from the incoming message.
		msg_SubWinCourse.nowWin = nowWin;
		msg_SubWinCourse.tarStatus = msg.tarStatus;
		msg_SubWinCourse.onClickCallback = msg.onClickCallback;
		GetSubWindow<SubWin_Info_Course>().SendMessage(msg_SubWinCourse);
	}
	
	[UIMessageListener]
	private void OnMsg_Task(Msg_Task msg)
	{
		var win_Info_GameMain_Task = new SubWin_Info_GameMain.Msg_Task();
		win_Info_GameMain_Task.isShowRedPoint=msg.isShowRedPoint;
		win_Info_GameMain_Task.isEndTask=msg.isEndTask;
		GetSubWindow<SubWin_Info_GameMain>().SendMessage(win_Info_GameMain_Task);
	}
	
	[UIMessageListener]
	private void OnMsg_Ad(Msg_Ad msg)
	{
		var win_Info_GameMain_Ad = new SubWin_Info_GameMain.Msg_Ad(msg.isShowBtn);
		GetSubWindow<SubWin_Info_GameMain>().SendMessage(win_Info_GameMain_Ad);
	}
	
	[UIMessageListener]
	private void OnMsg_Timer(Msg_Timer msg)
	{
		// Timer messages are dropped unless the classroom is the current window.
		if (nowWin == WinEnum.Win_CourseClassroom)
		{
			var win_Info_Course_Timer = new SubWin_Info_Course.Msg_Timer();
			win_Info_Course_Timer.isStart = msg.isStart;
			win_Info_Course_Timer.time = msg.time;
			GetSubWindow<SubWin_Info_Course>().SendMessage(win_Info_Course_Timer);
		}
	}
	
	[UIMessageListener]
	private void OnMsg_Return(Msg_Return msg)
	{
		Btn_return();
	}
}
