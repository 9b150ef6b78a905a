/*
 * Whole-game save record that DataManager writes as one JSON entry; studentList holds the ids of
 * students stored separately, and offlineTime and playAdTime are read for timing.
 */
using System;
using System.Collections.Generic;

public class GameData
{
    public string ID;
    public int openGameNum;
    public int JYB;
    public int SW;
    public int number;
    public int schoolLevel;
    public int taskId;
    public int studyNum;
    public List<int> studentList;
    public List<int> goods;

    public int[] classroomMap;
    public int leafletTimes;
    public int desktopManTimerNum;
    public int desktopManClickNum;
    public int clickNum;

    public DateTime offlineTime;

    public DateTime playAdTime;

    public bool isShowGuide;
}
