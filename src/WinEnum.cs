namespace BDFramework.UI
{
    /// <summary>
    /// Window ids, registered by each window's [UI]. The values run 0 to count-1 with no gap:
    /// ScreenView_GameMain loads every id from 2 on, Win_Main and Pop_PrivacyAndProtocol load on demand.
    /// </summary>
    public enum WinEnum
    {
        Win_Main = 0,
        Pop_PrivacyAndProtocol = 1,
        Win_GameMain = 2,
        Win_Info = 3,
        Win_Map = 4,
        Win_CourseClassroom = 5,
        Win_LayoutRoom = 6,
        Win_School_Upgrade = 7,
        Win_StudentsList = 8,
        Win_StudentInfo = 9,
        Pop_StudentInfo = 10,
        Pop_GoodsInfo = 11,
        Pop_Task = 12,
        Pop_Question = 13,
        Pop_Tips = 14,
        Pop_GetStudent = 15,
        Pop_AD = 16,
        Pop_NewGuide = 17,
        Win_CourseNursery = 18,
        Win_StudyGarden = 19,
    }
}
