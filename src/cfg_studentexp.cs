namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_studentexp (天赋等级经验); array columns are JSON text in the table.
    /// </summary>
    public class cfg_studentexp
    {
        public int Id { get; set; }
        public float culture_exp { get; set; }
    }
}
