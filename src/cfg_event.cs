namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_event (课堂事件); array columns are JSON text in the table.
    /// </summary>
    public class cfg_event
    {
        public int Id { get; set; }
        public int event_weight { get; set; }
        public int event_reword { get; set; }
        public int[] event_rewordnum { get; set; }
        public int disapper_time { get; set; }
    }
}
