/*
 * Shows a multiple-choice question from a student and reports the player's answer back to the
 * caller. A Msg carries the student, the question text, the answers with the correct one first,
 * and an action for a right pick and one for a wrong pick. GetMsg fills in the portrait and texts
 * and deals the answers in random order onto button wrappers built in Init. A click runs the
 * matching private callback, which invokes the caller's action, drops both actions, plays a sound
 * and closes the window two seconds later.
 */
using System;
using System.Collections.Generic;
using BDFramework.UFlux;
using UnityEngine;
using UnityEngine.UI;
using BDFramework.UI;
using BDFramework.Mgr;
using BDFramework.ResourceMgr;
using LitJson;

[UI((int)WinEnum.Pop_Question, "Windows/Pop_Question")]
public class Pop_Question : AWindow
{
    public class Msg : UIMsgData
    {
        public Student student { get; private set; }
        public string msg { get; private set; }
        /// <summary>
        /// answer[0] is the correct answer; GetMsg compares the text of each dealt answer with it.
        /// </summary>
        public string[] answer { get; private set; }
        public Action correctCallback { get; private set; }
        public Action errorCallback { get; private set; }

        public Msg(Student student, string msg, string[] answer, Action correctCallback, Action errorCallback)
        {
            this.student = student;
            this.msg = msg;
            this.answer = answer;
            this.correctCallback = correctCallback;
            this.errorCallback = errorCallback;
        }
    }

    [TransformPath("txt_info")] Text txt_info;
    [TransformPath("txt_name")] Text txt_name;
    [TransformPath("img_man")] Image img_man;
    [TransformPath("btns")] Transform btns;
    /// <summary>
    /// Holds one wrapper per child of btns, built once in Init and reused for every question.
    /// </summary>
    List<Btn> list_btns;
    
    private Action correctCallback;
    private Action errorCallback;

    public Pop_Question(string path) : base(path)
    {
    }

    public override void Init()
    {
        base.Init();
        list_btns = new List<Btn>();
        for (int i = 0; i < btns.childCount; i++)
        {
            Transform o = btns.GetChild(i);
            list_btns.Add(new Btn(o));
        }
    }

    private void CorrectCallback()
    {
        // 回调
        correctCallback?.Invoke();
        Clear();
        // 播放正确音效
        MusicManager.Inst.Play(ClipEnum.effects_QuestionCorrect);
    }

    private void ErrorCallback()
    {
        errorCallback?.Invoke();
        Clear();
        // 播放错误音效
        MusicManager.Inst.Play(ClipEnum.effects_QuestionError);
    }

    private void Clear()
    {
        // Both actions are dropped, so the caller's callback runs at most once per question, even
        // if another button is clicked before the window closes.
        this.errorCallback = null;
        this.correctCallback = null;
        
        // Closes the window two seconds after the answer, which leaves time to see the tick or
        // cross.
        TimerManager.Inst.Start("Pop_Question_Close", 2f, Close, false, false);
    }

    /// <summary>
    /// 接受消息
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListener]
    void GetMsg(Msg msg)
    {
        UIManager.Inst.ShowWindow(WinEnum.Pop_Question, null, UILayer.Center);
        // The path puts imgId after a literal 0; for example, imgId 3 loads img/man/img_nan_03_zm.
        img_man.sprite = BResources.Load<Sprite>($"img/man/img_nan_0{msg.student.imgId}_zm");
        txt_info.text = msg.msg;
        txt_name.text = msg.student.name;
        this.correctCallback = msg.correctCallback;
        this.errorCallback = msg.errorCallback;
        // This copy is used up as answers are dealt, so msg.answer stays intact for the comparison
        // with answer[0].
        List<string> answerList = new List<string>(msg.answer);
        for (int i = 0; i < list_btns.Count; ++i)
        {
            if (i < msg.answer.Length)
            {
                // The integer Random.Range excludes its upper bound, so index is always valid for
                // the shrinking list. For example, with three answers and four buttons, buttons 0
                // to 2 get the answers in random order and button 3 is hidden; answers beyond the
                // button count are never shown.
                int index = UnityEngine.Random.Range(0, answerList.Count);
                string info = answerList[index];
                answerList.RemoveAt(index);
                Action callback = null;
                // Matching is by text, so any answer equal to answer[0] counts as correct wherever
                // it lands.
                bool isTrue = info == msg.answer[0];
                if (isTrue)
                {
                    callback = CorrectCallback;
                }
                else
                {
                    callback = ErrorCallback;
                }
                list_btns[i].Show(isTrue, info, callback);
            }
            else
            {
                list_btns[i].Hide();
            }
            
        }
    }

    private class Btn
    {
        private GameObject self;
        private Button btn;
        private Text txt_info;
        private Transform obj_x;
        private Transform obj_d;

        private Action callback;
        private bool isTrue;

        public Btn(Transform o)
        {
            this.self = o.gameObject;
            this.btn = o.GetComponent<Button>();
            this.txt_info = o.Find("txt_info").GetComponent<Text>();
            this.obj_x = o.Find("obj_x");
            this.obj_d = o.Find("obj_d");
        }

        public void Show(bool isTrue, string info, Action callback)
        {
            this.self.SetActive(true);
            this.isTrue = isTrue;
            this.callback = callback;
            // The tick and cross are hidden by scaling them to zero. This is reset on every Show
            // because a reused button may still show the last result.
            this.obj_x.localScale = Vector3.zero;
            this.obj_d.localScale = Vector3.zero;
            this.txt_info.text = info;
            // Listeners are removed first so a reused button does not stack handlers from earlier
            // questions.
            this.btn.onClick.RemoveAllListeners();
            this.btn.onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Runs the callback, then reveals the tick for the correct answer or the cross for a wrong
        /// one.
        /// </summary>
        public void OnClick()
        {
            callback?.Invoke();
            if (isTrue)
            {
                this.obj_d.localScale = Vector3.one;
                return;
            }

            this.obj_x.localScale = Vector3.one;
        }

        public void Hide()
        {
            this.self.SetActive(false);
        }

        public void Clear()
        {
            this.btn.onClick.RemoveAllListeners();
        }
    }
}
