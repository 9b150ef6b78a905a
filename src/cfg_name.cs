namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_name (姓名); array columns are JSON text in the table.
    /// </summary>
    public class cfg_name
    {
        public string name { get; set; }
    }
}
