/*
 * Saved student record. hexPro, exp and level each have six entries, and level starts at 1 in
 * every slot, so AllLevel returns 6 for a new student.
 */
using System.Collections.Generic;

public class Student
{
    public int id;
    public string name;
    public int yyID;
    public int sex;//1男2女
    public int imgId;
    public int status;//状态
    public int tuition;//学费
    public CourseType courseType;//课程类型
    public int type;//学生类型
    public List<int> talent;
    /// <summary>
    /// 性格占比
    /// </summary>
    public float[] hexPro;
    public float[] exp;
    public int[] level;

    public Student()
    {
        courseType = CourseType.None;
        status = 0;
        hexPro = new float[6];
        exp = new float[6];
        level = new int[] { 1, 1, 1, 1,1,1};
    }

    /// <summary>
    /// 总等级
    /// </summary>
    public int AllLevel()
    {
        int num = 0;
        foreach (var i in level)
        {
            num += i;
        }
        return num;
    }
}
