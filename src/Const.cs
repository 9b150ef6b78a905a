/*
 * Holds shared display tables and image path patterns. Each tf_Arr entry has four strings: a name,
 * an image path, a description and a room name, which is the literal text "null" where there is
 * none. The man_nan patterns put one value after "_0", so 3 gives "img/man/img_nan_03_cm";
 * studentIcon is a prefix that callers add to.
 */
using System.Collections.Generic;

public class Const
{
    public static string[] studentPro = new string[] { "普通", "中庸", "精英","人才" };

    public static List<string[]> tf_Arr = new List<string[]> { new string[] { "文化", "img/talent/img_zz_zh", "详细说明", "学堂" },
        new string[] { "育婴", "img/talent/img_zz_yys", "详细说明", "育婴室" },
        new string[] { "烹饪", "img/talent/img_zz_pr", "详细说明", "null" },
        new string[] { "手工", "img/talent/img_zz_jn", "详细说明", "null" },
        new string[] { "种菜", "img/talent/img_zz_yy", "详细说明", "null" },
        new string[] { "文艺", "img/talent/img_zz_q", "详细说明", "null" } };

    public const string goodsIcon = "img/goods/";
    public const string man_nan_cm = "img/man/img_nan_0{0}_cm";
    public const string man_nan_zm = "img/man/img_nan_0{0}_zm";
    public const string man_nan_bm = "img/man/img_nan_0{0}_bm";

    public const string man_nan_zm_da = "img/man_da/img_big_nan_0{0}";

    public const string studentIcon = "img/studentIcon/img_nan_tx_0";
}
