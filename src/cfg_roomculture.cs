namespace Game.Data.Local
{
    /// <summary>
    /// One row of the config table cfg_roomculture (学堂物品); array columns are JSON text in the table.
    /// </summary>
    public class cfg_roomculture
    {
        public int Id { get; set; }
        public string goods_name { get; set; }
        public string goods_picture { get; set; }
        public int goods_type { get; set; }
        public int goods_level { get; set; }
        public int goods_place { get; set; }
        public int[] reword { get; set; }
        public int limit { get; set; }
        public int[] consume { get; set; }
        public string goods_describe { get; set; }
        public float fix_zoom { get; set; }
        public float class_zoom { get; set; }
    }
}
