/*
 * Drives one flying leaflet pickup on the game main screen. The constructor caches the child parts
 * and starts an endless random tilt. Init picks the normal (+10) or advanced (+100) look and the
 * target height, and Play starts a chain of tweens in which each onComplete starts the next: move
 * up, shrink the flyer, pop the reward badge, then credit JYB and send Win_GameMain a clear
 * message carrying the index given to Play. Init must run before Play, because Move reads pos_Y
 * and the shown image depends on isNormal.
 */
using System;
using BDFramework.UFlux;
using BDFramework.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class Win_GameMain_Leaflet
{
	private float pos_Y;
	public Transform obj;
	public Transform obj_normal;
	public Transform obj_advanced;
	public Transform obj_jyb;
	public Transform obj_parent;
	private Canvas canvas;
	private Tween moveAnim;
	private Tween scaleAnim;
	private UnityEngine.UI.Image img_normal;
	private UnityEngine.UI.Image img_advanced;
	private UnityEngine.UI.Text txt_num;
	private bool isNormal=true;
	private int clickNum;
	private float time;
	private int current_index;

	public Win_GameMain_Leaflet(GameObject _obj, Transform parent)
	{
		obj =_obj.transform;
		obj_jyb=obj.Find("obj_jyb");
		canvas=obj.GetComponent<Canvas>();

		img_normal=obj.Find("img_Flyer_normal").GetComponent<UnityEngine.UI.Image>();
		img_advanced=obj.Find("img_Flyer_advanced").GetComponent<UnityEngine.UI.Image>();
		txt_num=obj.Find("obj_jyb/txt_num").GetComponent<UnityEngine.UI.Text>();
		obj_normal=obj.Find("img_Flyer_normal");
		obj_advanced=obj.Find("img_Flyer_advanced");
		// Random.Range with ints excludes the upper bound, so each axis gets 15 to 79 degrees;
		// both images share the same angles and yoyo over 3 seconds forever.
		int  rotX=UnityEngine.Random.Range(15,80);
		int  rotY=UnityEngine.Random.Range(15,80);
		int  rotZ=UnityEngine.Random.Range(15,80);
		obj.Find("img_Flyer_normal").transform.DORotate(new Vector3(rotX,rotY,rotZ),3).SetLoops(-1,LoopType.Yoyo);
		obj.Find("img_Flyer_advanced").transform.DORotate(new Vector3(rotX,rotY,rotZ),3).SetLoops(-1,LoopType.Yoyo);
		// The reward badge starts hidden and is only popped in by shrinkAnimComplete.
		obj_jyb.localScale=Vector3.zero;
		obj_parent=parent;
		obj.SetParent(parent);
	}

	public void Init(float posY, bool isNormal=true)
	{
		this.isNormal=isNormal;
		obj.localPosition =Vector2.zero;
		pos_Y=posY;
		canvas.sortingOrder=40;
		if (isNormal)
		{
			txt_num.text="+10";
			img_normal.transform.localScale=Vector3.one;
			img_advanced.transform.localScale=Vector3.zero;
		}
		else
		{
			
			txt_num.text="+100";
			img_advanced.transform.localScale=Vector3.one;
			img_normal.transform.localScale=Vector3.zero;
		}
	}

	public void Play(float moveTime,int index)
	{
		current_index = index;
		Move(moveTime);
	}

	private void Move(float moveTime)
	{
		// DOMoveY tweens the world Y position, while Init resets the local position, so posY is a
		// world coordinate.
		moveAnim=obj.DOMoveY(pos_Y,moveTime);
		moveAnim.SetEase(Ease.Linear);
		moveAnim.onComplete=moveAnimComplete;

	}

	public void moveAnimComplete()
	{
		if (isNormal)
		{
			scaleAnim=img_normal.transform.DOScale(Vector3.zero,0.4f);
		}
		else
		{
			scaleAnim=img_advanced.transform.DOScale(Vector3.zero,0.4f);
		}
		scaleAnim.onComplete=shrinkAnimComplete;
	
	}
	public void shrinkAnimComplete()
	{
		if (isNormal)
		{
			img_normal.transform.localScale=Vector3.zero;
		}
		else
		{
			img_advanced.transform.localScale=Vector3.zero;
		}
		obj_jyb.localScale=Vector3.zero;
		scaleAnim=obj_jyb.DOScale(Vector3.one,1);
		scaleAnim.SetEase(Ease.OutBack);
		scaleAnim.onComplete=scaleAnimComplete;
	}

	public void scaleAnimComplete()
	{
		if (isNormal)
		{
			DataManager.Inst.SetJYB(10);

			
		}
		else
		{
			DataManager.Inst.SetJYB(100);
		}
		// Resets the position and the badge so the same instance can be reused by another Init and
		// Play.
		obj.localPosition =Vector2.zero;
		obj_jyb.localScale=Vector3.zero;
		Win_GameMain.Msg_ClearLeaflet msg=new Win_GameMain.Msg_ClearLeaflet{index=current_index};
		UIManager.Inst.SendMessage(WinEnum.Win_GameMain,msg);
	}
}
