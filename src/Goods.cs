/*
 * Copies each field of a cfg_roomculture config row one to one into a Goods object with the same
 * field names, so code can work with goods without holding the config row type.
 */
using UnityEngine;
using SQLite4Unity3d;


using BDFramework.Sql;
using BDFramework.ResourceMgr;
using Game.Data.Local;

public class Goods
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

    public Goods(cfg_roomculture v)
    {
        Id = v.Id;
        goods_name = v.goods_name;
        goods_picture = v.goods_picture;
        goods_type = v.goods_type;
        goods_level = v.goods_level;
        goods_place = v.goods_place;
        reword = v.reword;
        limit = v.limit;
        consume = v.consume;
        goods_describe = v.goods_describe;

        fix_zoom = v.fix_zoom;
        class_zoom = v.class_zoom;
    }
}
