/// <summary>
/// Course ids as DataManager keeps them (0 to 5); None (-1) is no course, so the student list's
/// toggle (int)type + 1 is the overall sort for it.
/// </summary>
public enum CourseType
{
    None = -1,
    Classroom = 0,
    /// <summary>The course whose new goods Win_LayoutRoom reports to Win_CourseClassroom: the classroom.</summary>
    Athelet = Classroom,
}
