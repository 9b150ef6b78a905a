namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_guidetask (引导任务); array columns are JSON text in the table.
    /// </summary>
    public class cfg_guidetask
    {
        public int task_type { get; set; }
        public string task_describe { get; set; }
        public int[] task_reward { get; set; }
        public int[] task_goods { get; set; }
        public int student_num { get; set; }
        public int study_num { get; set; }
        public int school_lv { get; set; }
        public int[] class_lv { get; set; }
    }
}
