/*
 * Loads and saves the game's persistent state as LitJson strings in PlayerPrefs: one GameData
 * entry, one entry per student under "STUDENT" plus its id, and one per course under "COURSE" plus
 * 0 to 5. Init either builds a fresh save or deserializes the stored one, rebuilds the student and
 * course dictionaries, increments openGameNum, then hooks pause and quit to Save. The setters
 * change only memory and notify UI windows; nothing reaches PlayerPrefs until Save runs. Other
 * managers read the static Data directly, so Init must run before them.
 */
using Game;
using Game.Data.Local;
using System;
using System.Collections.Generic;
using BDFramework.Mgr;
using BDFramework.UFlux;
using BDFramework.UI;
using LitJson;
using UnityEngine;
using BDFramework;


    public class DataManager : ManagerBase<DataManager, DataAttribute>
    {
        /// <summary>
        /// Static and assigned only in Init; it is null until Init has run.
        /// </summary>
        public static GameData Data { get; private set; }


        private const string GAME_DATA = "GAME_DATA";
        private const string STUDENT = "STUDENT";
        private const string COURSE = "COURSE";

        /// <summary>
        /// Keyed by each student's own id; Data.studentList is the list of ids whose entries Init
        /// loads.
        /// </summary>
        public Dictionary<int, Student> dic_students;

        /// <summary>
        /// Holds course slots 0 to 5 after Init.
        /// </summary>
        static Dictionary<int, Course> dic_course;

        public override void Init()
        {
            base.Init();

            string gameData = PlayerPrefs.GetString(GAME_DATA);
            // PlayerPrefs returns an empty string for a missing key, so an empty result means
            // there is no save and defaults are built.
            if (gameData == null || gameData == "")
            {
                Data = new GameData()
                {
                    ID= SystemInfo.deviceUniqueIdentifier,
                    schoolLevel = 1,
                    taskId = 1,
                    classroomMap = new int[18],
                    goods = new List<int>() { },
                    studentList = new List<int>() { },
                    JYB = 30000,
                    SW = 0,

                    leafletTimes = 50,
                    desktopManTimerNum = 6,

                    offlineTime = DateTime.Now,
                    playAdTime = DateTime.Now.AddDays(-1),
                    isShowGuide=true
                };
                BDebug.Log("数据初始化:" + JsonMapper.ToJson(Data));
            }
            else
            {
                Data = JsonMapper.ToObject<GameData>(gameData);
                BDebug.Log("数据初始化:" + gameData);
            }

           

            dic_students = new Dictionary<int, Student>();
            // Each listed id needs a stored entry, and a repeated id makes Dictionary.Add throw.
            foreach (var id in Data.studentList)
            {
                string studentJson = PlayerPrefs.GetString(STUDENT + id);
                var student = JsonMapper.ToObject<Student>(studentJson);
                dic_students.Add(student.id, student);
                BDebug.Log("学生数据初始化:" + studentJson);
            }
            dic_course = new Dictionary<int, Course>();
            // Loads six course slots; a slot with no stored entry gets a default Course with id i
            // and level 1.
            for (int i = 0; i < 6; i++)
            {
                string courseJson = PlayerPrefs.GetString(COURSE+i);
                if (courseJson==null||courseJson=="")
                {
                    Course course = new Course() { id = i };
                    dic_course.Add(course.id, course);
                }
                else
                {
                    BDebug.Log("课程数据初始化:" + courseJson);

                    var course= JsonMapper.ToObject<Course>(courseJson);
                    dic_course.Add(course.id, course);
                }
            }

            // A fresh GameData starts at 0, so the first launch sees 1; the count is persisted
            // only when Save runs.
            Data.openGameNum++;

            BDLauncher.OnAppPause += OnApplicationPause;
            BDLauncher.OnAppQuit += OnApplicationQuit;
            
            
        }

        #region 数据保存
        void OnApplicationPause()
        {
            Save();
        }

        void OnApplicationQuit()
        {
            Save();
        }

        /// <summary>
        /// offlineTime is stamped before the write, so the stored value is the moment of the last
        /// pause or quit; students are only written, never removed.
        /// </summary>
        void Save()
        {
            Data.offlineTime = DateTime.Now;

            SaveData();

            foreach (var student in dic_students.Values)
            {
                SaveStudent(student);
            }
            foreach (var c in dic_course.Values)
            {
                SaveCourse(c);
            }
        }

        void SaveData()
        {
            JsonData json = JsonMapper.ToJson(Data);
            PlayerPrefs.SetString(GAME_DATA, json.ToString());
            BDebug.Log("Save:" + json.ToString());
        }

        void SaveStudent(Student student)
        {
            JsonData json = JsonMapper.ToJson(student);
            PlayerPrefs.SetString(STUDENT + student.id, json.ToString());
            BDebug.Log("SaveStudent:" + json.ToString());
        }

        void SaveCourse(Course course)
        {
            JsonData json = JsonMapper.ToJson(course);
            PlayerPrefs.SetString(COURSE + course.id, json.ToString());
            BDebug.Log("SaveCourse:" + json.ToString());
        }
        #endregion

        #region 设置数据
        /// <summary>
        /// Replaces a known id; a new id is also appended to Data.studentList so the next Init
        /// loads it.
        /// </summary>
        public void SetStudent(Student student)
        {
            if (dic_students.ContainsKey(student.id))
            {
                dic_students[student.id] = student;
            }
            else
            {
                BDebug.Log("添加学生：" + student.id);
                Data.studentList.Add(student.id);
                dic_students.Add(student.id, student);
            }
        }

        /// <summary>
        /// Save writes any id held here, but Init reads back only ids 0 to 5.
        /// </summary>
        public void SetCourse(Course course)
        {
            if (dic_course.ContainsKey(course.id))
            {
                dic_course[course.id] = course;
            }
            else
            {
                dic_course.Add(course.id, course);
            }
        }

        /// <summary>
        /// 设置教育币
        /// </summary>
        /// <param name="num"></param>
        /// <returns>是否营不起</returns>
        public bool SetJYB(int num)
        {
            if (num < 0)
            {
                if (Data.JYB < -num)
                {
                    return false;
                }
            }

            if (num > 0)
            {
                MusicManager.Inst.Play(ClipEnum.effects_GetJYB);
            }

            Data.JYB += num;
            Win_Info.Msg_UpdateInfo msg = new Win_Info.Msg_UpdateInfo() { isUpdate = true };
            UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);
            return true;
        }

        /// <summary>
        /// 设置声望
        /// </summary>
        /// <param name="num"></param>
        public void SetSW(int num)
        {
            Data.SW += num;
            Win_Info.Msg_UpdateInfo msg = new Win_Info.Msg_UpdateInfo() { isUpdate = true };
            UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);
        }

        /// <summary>
        /// Clamps the result to 0 to 50, e.g. 30 + 50 becomes 50 and 10 - 20 becomes 0.
        /// </summary>
        public void SetLeafletTimes(int num)
        {
            Data.leafletTimes += num;
            Data.leafletTimes = Mathf.Min(Data.leafletTimes, 50);
            Data.leafletTimes = Mathf.Max(Data.leafletTimes, 0);
            Win_GameMain.Msg_UpdateLeaflet msg = new Win_GameMain.Msg_UpdateLeaflet();
            UIManager.Inst.SendMessage(WinEnum.Win_GameMain, msg);
        }
        #endregion

        #region 获取数据
        /// <summary>
        /// 获取场内所有学生
        /// </summary>
        /// <returns></returns>
        public List<Student> GetAllStudent()
        {
            // Returns a new list, so callers can add or remove entries without changing the stored
            // students.
            return new List<Student>(dic_students.Values);
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public Student GetStudent(int id)
        {
            if (dic_students.ContainsKey(id))
            {
                return dic_students[id];
            }
            return null;
        }

        /// <summary>
        /// Uses the enum's numeric value as the slot key and returns null when no such slot exists.
        /// </summary>
        public Course GetCourse(CourseType type)
        {
            if (dic_course.ContainsKey((int)type))
            {
                return dic_course[(int)type];
            }
            return null;
        }

        public Course GetCourse(int type)
        {
            if (dic_course.ContainsKey(type))
            {
                return dic_course[type];
            }
            return null;
        }

        /// <summary>
        /// Kept only in memory until the next Save.
        /// </summary>
        public void SetIsShowGuide(bool isGuide)
        {
            Data.isShowGuide = isGuide;

            Win_Info.Msg_UpdateInfo msg = new Win_Info.Msg_UpdateInfo() { isUpdate = true };
            UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);
        }
        #endregion
    }
