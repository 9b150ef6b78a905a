/*
 * Drives one nursery seat: it binds the seat's children, shows a random man sprite, keeps the baby
 * image wobbling, and shows one bubble on request. OpenThink records the event id and optional
 * callback, sets IsShow and grows the matching bubble. A click on either bubble calls CloseThink,
 * which shrinks it and clears IsShow. The window reads IsShow to pick free seats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BDFramework.UFlux;
using BDFramework.UI;
using UnityEngine.UI;
using DG.Tweening;
using BDFramework.ResourceMgr;
using SQLite4Unity3d;

public class Win_StudyNursery_Item
{
    GameObject obj;
    Transform obj_think;
    Transform obj_speak;
    Transform obj_bb;
    Transform obj_img_man;
    Image img_man;
    Image img_puTuan;
    Image img_thinkInfo;
    Text txt_speakInfo;
    string imagePath;
    int eventId;
    Action FixAction;

    float time1;
    float time2;
    Vector3 bbPos;
    public bool IsShow { get; private set; }
    /// <summary>
    /// Every path used here must exist under the object: Find returns null for a missing child, and
    /// the next call on it throws.
    /// </summary>
    public Win_StudyNursery_Item(GameObject o)
    {
        obj = o;
        obj_think = o.transform.Find("obj_think");
        obj_speak = o.transform.Find("obj_speak");
        obj_img_man = o.transform.Find("img_man");
        obj_bb = o.transform.Find("img_man/img_bb");
        // Saved before any tween starts, so each half-step can bring the baby back to this rest
        // spot.
        bbPos = obj_bb.localPosition;
        txt_speakInfo = o.transform.Find("obj_speak/Text").GetComponent<Text>();
        img_man = obj_img_man.GetComponent<Image>();
        img_puTuan = o.transform.Find("img_puTuan").GetComponent<Image>();
        img_thinkInfo = o.transform.Find("obj_think/img_info").GetComponent<Image>();
        // Zero scale hides both bubbles until OpenThink grows one.
        obj_think.localScale = Vector3.zero;
        obj_speak.localScale = Vector3.zero;
        // Range(1, 7) yields 1 to 6, giving img_nan_01_zm up to img_nan_06_zm.
        imagePath = string.Format("img/man/img_nan_0{0}_zm", UnityEngine.Random.Range(1, 7));
        img_man.sprite = BResources.Load<Sprite>(imagePath);
        o.transform.Find("obj_think").GetComponent<Button>().onClick.AddListener(CloseThink);
        o.transform.Find("obj_speak").GetComponent<Button>().onClick.AddListener(CloseThink);
        IsShow = false;
        // Range(0, 2) yields 0 or 1, a coin flip for which way the wobble starts.
        if (UnityEngine.Random.Range(0, 2) >= 1)
        {
            DoRotate1();
        }
        else
        {
            DoRotate2();
        }


    }


    void DoRotate1()
    {
        time1 = UnityEngine.Random.Range(1f, 2f);
        float offset = UnityEngine.Random.Range(0f, 3f);
        // The baby drifts up to 3 units on x and y for half the step, then DoRotate1Complete
        // brings it back over the other half; with time1 at 1.5 that is 0.75 seconds each way.
        obj_bb.DOLocalMove(new Vector2(obj_bb.localPosition.x + offset, obj_bb.localPosition.y + offset), time1 * 0.5f).onComplete = DoRotate1Complete;
        // DoRotate1 and DoRotate2 start each other when their rotation ends, so the wobble never
        // stops. Each step tilts 4 to 8 degrees over 1 to 2 seconds.
        obj_bb.DORotate(Vector3.forward * UnityEngine.Random.Range(4f, 8f), time1).onComplete = DoRotate2;
    }
    void DoRotate1Complete()
    {
        obj_bb.DOLocalMove(bbPos, time1 * 0.5f);
    }
    void DoRotate2()
    {
        time2 = UnityEngine.Random.Range(1f, 2f);
        float offset = UnityEngine.Random.Range(0f, 3f);
        // Mirror of DoRotate1: drifts down and left and tilts the other way.
        obj_bb.DOLocalMove(new Vector2(obj_bb.localPosition.x - offset, obj_bb.localPosition.y - offset), time2 * 0.5f).onComplete = DoRotate2Complete;
        obj_bb.DORotate(Vector3.back * UnityEngine.Random.Range(4f, 8f), time2).onComplete = DoRotate1;
    }
    void DoRotate2Complete()
    {
        obj_bb.DOLocalMove(bbPos, time2 * 0.5f);
    }

    public void OpenThink(int id, Action action = null)
    {
        eventId = id;
        FixAction = action;
        IsShow = true;
        // The bubble CloseThink shrinks for this id: a thought for 0 and 1, a speech bubble otherwise.
        if (id <= 1)
        {
            img_thinkInfo.sprite = BResources.Load<Sprite>("img/studyNursery/img_think_" + id);
            obj_think.DOScale(Vector3.one, 0.5f);
        }
        else
        {
            txt_speakInfo.text = Tools.SpeakInfo(4);
            obj_speak.DOScale(Vector3.one, 0.5f);
        }
    }

    /// <summary>
    /// The bubble that shrinks follows the id from the last OpenThink, not which bubble was
    /// clicked.
    /// </summary>
    public void CloseThink()
    {
        switch (eventId)
        {
            case 0:
                if (FixAction != null)
                {
                    FixAction();
                    // Cleared after the call, so a second click on the same bubble does not run
                    // the callback again.
                    FixAction = null;
                }
                obj_think.DOScale(Vector3.zero, 0.5f);
                break;
            case 1:
                obj_think.DOScale(Vector3.zero, 0.5f);
                break;
            default:
                obj_speak.DOScale(Vector3.zero, 0.5f);
                break;
        }
        IsShow = false;
    }

    public string getManImagePath()
    {
        return imagePath;
    }
    public void setManImageActive(bool isActive)
    {
        obj_img_man.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Hides both bubbles at once without tweens, and removes the timer keyed by object name plus
    /// event id.
    /// </summary>
    public void Destroy()
    {
        obj_think.localScale = Vector3.zero;
        obj_speak.localScale = Vector3.zero;
        TimerManager.Inst.Remove(obj.name + eventId.ToString());
        setManImageActive(false);
    }
}
