/*
 * Animates the crowd in the market sub-window and forwards its recruit button to the parent
 * window. Init makes a Man for each child of three groups: children of man_bm1 and man_bm2 stand
 * still and bob in place, and children of man_cm walk across the scene again and again with a new
 * random look, side and speed each time. The walkers share one static list, which they re-sort on
 * every tween update so that figures lower on screen are drawn in front. The recruit button sends
 * a Msg with IsOpenZhaoMu set to the parent.
 */
using System.Collections.Generic;
using BDFramework.ResourceMgr;
using BDFramework.UFlux;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class SubWin_Fair_ShiJi : AWindow
{
    public class Msg : UIMsgData
    {
        public bool IsOpenZhaoMu;
    }

    class Man
    {
        Transform obj;
        Image img_man;
        Tween moveAnim;
        /// <summary>
        /// Every figure gets looping squash tweens; only walkers join the shared list and start
        /// moving.
        /// </summary>
        public Man(Transform o, bool isWoman = true, int index = 0)
        {
            obj = o;
            img_man = o.Find("img_man").GetComponent<Image>();

            // Each axis gets its own random period between 0.4 and 0.8s, so the figures' loops
            // drift out of step.
            obj.Find("img_man").transform.DOScaleX(1.03f, Random.Range(0.4f, 0.8f)).SetLoops(-1, LoopType.Yoyo);
            obj.Find("img_man").transform.DOScaleY(0.97f, Random.Range(0.4f, 0.8f)).SetLoops(-1, LoopType.Yoyo);
            if (isWoman)
            {
                // The integer Random.Range excludes its upper bound, so this picks variant 01 or
                // 02.
                img_man.sprite = BResources.Load<Sprite>($"img/man/img_nv_0{Random.Range(1, 3)}_bm");
                obj.Find("img_man").transform.DOLocalMoveY(img_man.transform.localPosition.y + Random.Range(1f, 3), Random.Range(0.4f, 0.8f)).SetLoops(-1, LoopType.Yoyo);
            }
            else
            {
                moveManList.Add(obj);
                Move();
            }
        }

        public void Move()
        {
            // Picks a random variant from 01 to 06 on each crossing.
            img_man.sprite = BResources.Load<Sprite>($"img/man/img_nan_0{Random.Range(1, 7)}_cm");
            //判断左右
            int dir = (Random.Range(0f, 1f) > 0.5f) ? 1 : -1;
            var begin = new Vector3(697 * dir, Random.Range(-128f, 144f), 0);
            var end = new Vector3(697 * -dir, Random.Range(-128f, 144f), 0);
            obj.transform.localScale = new Vector3(dir, 1, 1);
            obj.transform.localPosition = begin;
            // The walk covers 1394 units at a linear pace, so a 28s crossing moves at about 50
            // units per second.
            float spend = Random.Range(25f, 35f);
            moveAnim = obj.transform.DOLocalMove(end, spend);
            moveAnim.SetEase(Ease.Linear);
            moveAnim.onUpdate = Sort;
            moveAnim.onComplete = MoveDone;
        }
        /// <summary>
        /// Static, so all walkers, from any instance of this window, share one ordering.
        /// </summary>
        static List<Transform> moveManList = new List<Transform>();
        void Sort()
        {
            // Sorts by descending y, so a figure higher on screen gets a lower sibling index and
            // is drawn behind one lower down; the list index is used as the sibling index, which
            // relies on the walkers being siblings.
            moveManList.Sort((a, b) => b.transform.localPosition.y.CompareTo(a.transform.localPosition.y));
            obj.transform.SetSiblingIndex(moveManList.IndexOf(obj));
        }
        void MoveDone()
        {
            // Starts the next crossing at once, so walkers loop for as long as the tween runs.
            Move();
        }

    }

    List<Man> list;

    [TransformPath("")]
    Transform win;

    [TransformPath("Centre/man_bm1")]
    Transform man1;
    [TransformPath("Centre/man_bm2")]
    Transform man2;
    [TransformPath("Centre/man_cm")]
    Transform man_cm;

    Text txt_info;

    public SubWin_Fair_ShiJi(string path) : base(path)
    {

    }

    /// <summary>
    /// Builds the sub-window around an existing Transform instead of a resource path.
    /// </summary>
    public SubWin_Fair_ShiJi(Transform t) : base(t)
    {

    }
    public override void Init()
    {
        base.Init();
        // Looked up by path under the root rather than through a TransformPath field.
        txt_info = win.Find("Bottom/obj_info/txt_info").GetComponent<Text>();

        list = new List<Man>();

        for (int i = 0; i < man1.childCount; i++)
        {
            Man man = new Man(man1.GetChild(i));
            list.Add(man);
        }
        for (int i = 0; i < man2.childCount; i++)
        {
            Man man = new Man(man2.GetChild(i));
            list.Add(man);
        }
        for (int i = 0; i < man_cm.childCount; i++)
        {
            // Passing false turns the child into a walker.
            Man man = new Man(man_cm.GetChild(i), false, i);
            list.Add(man);
        }

        txt_info.text = "各位夫人小姐，莫急莫急，咱们学员上得厅堂，下得厨房，汇通音律，熟悉各种技能。保证各位都能招到合心意的。别挤别挤~";
    }
    [ButtonOnclick("Centre/img_zhaomu/btn")]
    void Open_ZhaoMu()
    {
        // The parent window receives the Msg and decides what IsOpenZhaoMu opens.
        this.Parent.SendMessage(new Msg { IsOpenZhaoMu = true });
    }
}
