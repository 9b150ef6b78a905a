/*
 * Drives one wandering student figure in the main scene: the constructor wires its child parts,
 * starts a bobbing loop and arms a random first speech timer, and Init and Play place it and start
 * its walk. Each finished walk picks a random row from list_parent and sends the figure back
 * across. Once GetThisMan marks it chosen, the next walk end sets isEndMove and speech stops
 * re-arming. Clicks show speech and open the student info popup, and Hide fades it out and hands
 * its image and transform to Pop_GetStudent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BDFramework;
using BDFramework.Mgr;
using BDFramework.UFlux;
using BDFramework.UI;

public class Man_GameMain {
    Student info;
    int id;//id
    public Transform self;
    public Transform obj_img;
    Canvas canvas;
    Tween moveAnim;
    CanvasGroup cg_self;
    Image img_man;
    Text txt_speak;
    Transform obj_speak;
    int clickNum;
    bool isGet;//是否开启了该学生
    bool isEndMove;
    List<Transform> list_parent;
    public bool isTimerCreate = false;//是否创建了计时器

    /// <summary>
    /// Half-width of the walk: figures start at plus or minus this x and end on the opposite side.
    /// </summary>
    float posX = 700;//移动的位置

    public Man_GameMain(int id, Student info, GameObject _obj, List<Transform> list_parent) {
        this.id = id;
        this.info = info;
        this.list_parent = list_parent;
        self = _obj.transform;
        cg_self = self.GetComponent<CanvasGroup>();
        canvas = self.GetComponent<Canvas>();
        img_man = self.Find("img_man").GetComponent<Image>();
        obj_img = self.Find("img_man");
        obj_speak = self.Find("obj_speak");
        obj_speak.localScale = Vector3.zero;
        txt_speak = self.Find("obj_speak/txt_info").GetComponent<Text>();
        self.Find("obj_speak/btn_close").GetComponent<Button>().onClick.AddListener(CloseSpeak);
        self.Find("btn").GetComponent<Button>().onClick.AddListener(onClick);
        // Two endless yoyo tweens, one widening as the other narrows, give a breathing bob for the
        // figure's life.
        self.Find("img_man").transform.DOScaleX(1.03f, 0.3f).SetLoops(-1, LoopType.Yoyo);
        self.Find("img_man").transform.DOScaleY(0.97f, 0.3f).SetLoops(-1, LoopType.Yoyo);
        img_man.sprite = BDFramework.ResourceMgr.BResources.Load<Sprite>(string.Format("img/man/img_nan_0{0}_cm", info.imgId));
        img_man.SetNativeSize();

        // The first speech comes after 0 to 10 seconds, so figures created together start talking
        // at different times.
        TimerManager.Inst.Start("man_speak_" + id.ToString(), UnityEngine.Random.Range(0f, 10f), ShowSpeak, false, false);
    }

    public void Init(Transform parent, float posX, bool isTimerCreate) {
        this.isTimerCreate = isTimerCreate;
        self.SetParent(parent);
        self.localScale = Vector3.one;
        self.localPosition = Vector2.right * posX;
        // Row parents must be named with integers, and lower-numbered rows draw on top: row "3"
        // gets order 17, row "5" gets 15.
        canvas.sortingOrder = 20 - int.Parse(parent.name);
        isGet = false;
    }

    /// <summary>
    /// 播放
    /// </summary>
    /// <param name="dir"></param>
    public void Play(int dir, float moveTime) {
        Move(dir, moveTime);
    }

    //移动动画
    void Move(int dir, float moveTime) {
        if (dir == 1) {
            obj_img.localRotation = Quaternion.identity;
        } else {
            obj_img.localRotation = Quaternion.Euler(0, 180, 0);
        }
        // The target mirrors the start: with dir 1 the figure walks to x -700, with dir -1 to 700.
        moveAnim = self.DOLocalMoveX(posX * -dir, moveTime);
        moveAnim.SetEase(Ease.Linear);
        moveAnim.onComplete = moveAnimComplete;


    }

    //移动动画结束
    public void moveAnimComplete() {
        // A chosen student stops wandering; isEndMove also keeps CloseSpeak from scheduling more
        // speech.
        if (isGet) {
            isEndMove = true;
            return;
        }
        clickNum = 0;
        int dir = UnityEngine.Random.Range(0, 1f) > 0.5f ? 1 : -1;
        Transform parent = list_parent[UnityEngine.Random.Range(0, list_parent.Count)];
        canvas.sortingOrder = 20 - int.Parse(parent.name);
        self.SetParent(parent);
        // Starting at dir*posX and heading to -dir*posX crosses the full width in 45 to 60
        // seconds.
        self.localPosition = Vector2.right * dir * posX;
        float time = UnityEngine.Random.Range(45f, 60f);
        Move(dir, time);
    }

    //点击
    void onClick() {
        ShowSpeak();
        clickNum++;
        // clickNum was just incremented, so every click on an unchosen student opens the info
        // popup and resets the count.
        if (clickNum > 0 && !isGet) {
            Pop_StudentInfo.Msg msg = new Pop_StudentInfo.Msg() {
                student = info,
                isPay = true,
                man = this
            };
            UIManager.Inst.SendMessage(WinEnum.Pop_StudentInfo, msg);
            clickNum = 0;
        }
        if (DataManager.Data.isShowGuide) {//显示新手引导
            Pop_NewGuide.SetType msg = new Pop_NewGuide.SetType() {
                type = Pop_NewGuide.GuideType.Main_Three
            };
            UIManager.Inst.SendMessage(WinEnum.Pop_NewGuide, msg);
        }
    }

    //显示说话
    void ShowSpeak() {
        obj_speak.localScale = Vector3.zero;
        txt_speak.text = Tools.SpeakInfo(2);
        obj_speak.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        // The integer Range excludes its max, so the bubble stays up for 2 to 4 seconds.
        TimerManager.Inst.Start("man_closeSpeak" + id.ToString(), UnityEngine.Random.Range(2, 5), CloseSpeak, false, false);
    }

    //关闭说话
    void CloseSpeak() {
        obj_speak.localScale = Vector3.zero;
        txt_speak.text = "";
        if (!isEndMove) {
            TimerManager.Inst.Start("man_speak_" + id.ToString(), UnityEngine.Random.Range(2, 10), ShowSpeak, false, false);
        }
    }

    /// <summary>
    /// 选中该人物
    /// </summary>
    public void GetThisMan() {
        isGet = true;
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide() {
        cg_self.DOFade(0, 0.5f);
        // Pop_GetStudent starts its enlarged picture at this figure's position.
        Pop_GetStudent.Msg msg = new Pop_GetStudent.Msg(info.imgId, self);
        UIManager.Inst.SendMessage(WinEnum.Pop_GetStudent, msg);
    }

}
