namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_talk (对话); array columns are JSON text in the table.
    /// </summary>
    public class cfg_talk
    {
        public int Id { get; set; }
        public string talk { get; set; }
    }
}
