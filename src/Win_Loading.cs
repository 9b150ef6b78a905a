using BDFramework.ResourceMgr;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading view ScreenView_GameMain reports to: a view of its own (Windows/Win_Loading) with the
/// progress text and bar, gone once the progress is full.
/// </summary>
public class Win_Loading
{
    static Win_Loading ins;

    public static Win_Loading Ins
    {
        get
        {
            if (ins == null)
            {
                ins = new Win_Loading();
            }
            return ins;
        }
    }

    Transform view;
    Text txt_info;
    Image img_slider;

    Win_Loading()
    {
        view = GameObject.Instantiate(BResources.Load<GameObject>("Windows/Win_Loading")).transform;
        view.name = "Win_Loading";
        txt_info = view.Find("txt_info").GetComponent<Text>();
        img_slider = view.Find("slider/img_fill").GetComponent<Image>();
    }

    public void SetSlider(string text, float value)
    {
        txt_info.text = text;
        img_slider.fillAmount = value;
        if (value >= 1)
        {
            view.gameObject.SetActive(false);
            ins = null;
        }
    }
}
