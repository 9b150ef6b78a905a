/// <summary>
/// cfg_guidetask.task_type: what a guide task asks for.
/// </summary>
public enum TaskType
{
    Classroom = 1,   //拥有物品
    Student = 2,     //学生数量
    Study = 3,       //上课次数
    SchoolLevel = 4, //学校等级
    CourseLevel = 5, //学堂等级
}
