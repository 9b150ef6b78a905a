/*
 * Saved course record; DataManager keeps one per slot 0 to 5, and each starts at level 1.
 */
using System;
using System.Collections.Generic;

public class Course
{
    public int id;
    public int status;
    public int level;
    public DateTime dateTime;
    public List<int> studentList;
    public int tuition;

    public Course()
    {
        level = 1;
    }
}
