namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_studentskill (学生资质); array columns are JSON text in the table.
    /// </summary>
    public class cfg_studentskill
    {
        public int skill_weight { get; set; }
        public float[] low_skill { get; set; }
        public float[] high_skill { get; set; }
        public int talent_num { get; set; }
    }
}
