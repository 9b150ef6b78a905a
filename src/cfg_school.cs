namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_school (学校等级); array columns are JSON text in the table.
    /// </summary>
    public class cfg_school
    {
        public int Id { get; set; }
        public int[] theatre { get; set; }
        public int[] student_weight { get; set; }
        public int[] consume { get; set; }
        public int[] limit { get; set; }
        public string[] reword { get; set; }
    }
}
