namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_question (课堂问题); array columns are JSON text in the table.
    /// </summary>
    public class cfg_question
    {
        public string talk { get; set; }
        public string[] answer_a { get; set; }
    }
}
