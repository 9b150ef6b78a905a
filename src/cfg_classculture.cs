namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_classculture (学堂等级); array columns are JSON text in the table.
    /// </summary>
    public class cfg_classculture
    {
        public int Id { get; set; }
        public int[] consume { get; set; }
        public int school_lv { get; set; }
        public int tuition { get; set; }
        public int student_lv { get; set; }
        public int[] reword { get; set; }
        public float culture_exp { get; set; }
        public float time { get; set; }
    }
}
