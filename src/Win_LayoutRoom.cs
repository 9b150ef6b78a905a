/*
 * Runs the room layout window, where a course's goods are listed by type, bought and placed. OnMsg
 * stores the target window, course and optional goods id; Open tells Win_Info the current and
 * return window and calls UpdateMsg, which groups cfg_roomculture rows by goods_type and fills one
 * Item per group, each Item holding SubItems for its goods. A SubItem click opens Pop_GoodsInfo,
 * whose callback buys and places the goods, pays rewards and returns through Win_Info. The static
 * placement array map is loaded from and saved to DataManager.Data.classroomMap only when the
 * target window is the classroom.
 */
using System;
using System.Collections.Generic;
using BDFramework;
using BDFramework.UFlux;
using BDFramework.UI;
using Game.Data.Local;
using UnityEngine;
using UnityEngine.UI;


[UI((int) WinEnum.Win_LayoutRoom, "Windows/Win_LayoutRoom")]
public class Win_LayoutRoom : AWindow
{
	public class Msg : UIMsgData
	{
		public WinEnum tarWin { get; private set; }
		public CourseType tarCourseType { get; private set; }
		public int tarGoodsId { get; private set; }
		public Msg(WinEnum tarWin,CourseType tarCourseType,int tarGoodsId=-1)
		{
			this.tarWin = tarWin;
			this.tarCourseType = tarCourseType;
			this.tarGoodsId = tarGoodsId;
		}
	}
	private WinEnum tarWin;
	[TransformPath("scroll/mask/content")]
	private Transform content;
	[TransformPath("scroll/mask/content/template")]
	private Transform template;
	private List<Item> list_items;
	/// <summary>
	/// map is indexed by goods_place minus one and holds the id of the goods placed there.
	/// </summary>
	private static int[] map;
	private static Course tarCourse;
	private static int tarGoodsId;
	public Win_LayoutRoom(string path) : base(path)
	{
	}
	public override void Init()
	{
		base.Init();
		list_items = new List<Item>();
		template.gameObject.SetActive(false);
	}

	public override void Open(UIMsgData uiMsg = null)
	{
		base.Open(uiMsg);
		Win_Info.Msg infoMsg = new Win_Info.Msg
		{
			nowWin = WinEnum.Win_LayoutRoom,
			returnWin = tarWin
		};
		UIManager.Inst.SendMessage(WinEnum.Win_Info, infoMsg);
		UpdateMsg();
	}

	

	public override void Close()
	{
		base.Close();
		if (tarWin == WinEnum.Win_CourseClassroom)
		{
			DataManager.Data.classroomMap = map;
		}
	}

	private void UpdateMsg()
	{
		if (tarWin == WinEnum.Win_CourseClassroom)
		{
			map = DataManager.Data.classroomMap;
		}
		var _cfgs = BDFramework.Sql.SqliteHelper.DB.GetTableRuntime().FromAll<cfg_roomculture >("*");
		Dictionary<int, List<Goods>> dic = new Dictionary<int, List<Goods>>();
		for (int i = 0; i < _cfgs.Count; i++)
		{
			if (!dic.ContainsKey(_cfgs[i].goods_type))
			{
				dic.Add(_cfgs[i].goods_type,new List<Goods>());
			}
			dic[_cfgs[i].goods_type].Add(new Goods(_cfgs[i]));
		}

		var index = 0;
		foreach (var goodsGroup in dic)
		{
			// Items are cloned from the hidden template only when there are more groups than
			// existing Items, so reopening reuses earlier ones.
			if (index >= list_items.Count)
			{
				var _obj = GameObject.Instantiate(template.gameObject, content);
				list_items.Add(new Item(_obj.transform));
			}
			list_items[index].SetMsg(goodsGroup.Value,index);
			index++;
		}
		// A value of -1 means no goods to show. TaskShow sets the static tarGoodsId to -1 after
		// clicking the matching goods, so the loop stops after the Item that holds it.
		if (tarGoodsId != -1)
		{
			foreach (var item in list_items)
			{
				item.ShowGoods(tarGoodsId);
				if (tarGoodsId == -1)
				{
					return;
				}
			}
		}
	}
	
	[UIMessageListener]
	private void OnMsg(Msg msg)
	{
		tarWin = msg.tarWin;
		tarCourse =DataManager.Inst.GetCourse(msg.tarCourseType);
		tarGoodsId = msg.tarGoodsId;
	}
	

	private class Item
	{
		private Transform self;
		private Text txt_title;
		private List<SubItem> list_subItems;
		/// <summary>
		/// Static, so one value is shared by every Item; SetMsg resets it to -1, and a SubItem's
		/// Show sets it to its own index when its goods is the one placed in map.
		/// </summary>
		private static int subIndex;
		private int item_index;
		public Item(Transform o)
		{
			o.gameObject.SetActive(true);
			self = o;
			txt_title = o.Find("txt_title").GetComponent<Text>();
			list_subItems = new List<SubItem>();
			var _list = o.Find("list");
			for(int i=0;i<_list.childCount;i++)
			{
				// Each SubItem calls SetSubStatus after every Show, so the in-use marker is
				// redrawn from subIndex.
				list_subItems.Add(new SubItem(i,_list.GetChild(i),SetSubStatus));
			}
			subIndex = -1;
		}

		public void SetMsg(List<Goods> list,int index)
		{
			item_index = index;
			subIndex = -1;
			txt_title.text = list[0].goods_name;
			for (int i = 0; i < list_subItems.Count; i++)
			{
				if (i < list.Count)
				{
					list_subItems[i].Show(list[i],item_index);
				}
				else
				{
					list_subItems[i].Hide();
				}
			}
		}

		private void SetSubStatus()
		{
			for (int i = 0; i < list_subItems.Count; i++)
			{
				list_subItems[i].Tog(subIndex == i);
			}
		}

		public void ShowGoods(int goodsId)
		{
			foreach (var item in list_subItems)
			{
				item.TaskShow(goodsId);
			}
		}
		private class SubItem
		{
			private Transform self;
			private Transform obj_unlock;
			private Transform obj_info;
			private GameObject obj_syz;
			private Text txt_info;
			private Image img_icon;
			private Goods goods;
			private bool isUnlock;
			private bool isGet;
			private bool isUse;
			private Action callback;
			private int index;
			private int item_index;
			public SubItem(int i,Transform o,Action callback)
			{
				index = i;
				self = o;
				txt_info = o.Find("obj_info/txt_info").GetComponent<Text>();
				img_icon = o.Find("img_icon").GetComponent<Image>();
				obj_unlock = o.Find("obj_unlock");
				obj_info = o.Find("obj_info");
				obj_syz = o.Find("tog/obj_syz").gameObject;
				o.Find("btn").GetComponent<Button>().onClick.AddListener(OnClick);
				this.callback = callback;
			}

			public void Tog(bool isOn)
			{
				obj_syz.SetActive(isOn);
			}

			public void Show(Goods cfg,int itemindex=0)
			{
				item_index = itemindex;
				self.gameObject.SetActive(true);
				goods = cfg;
				img_icon.sprite = BDFramework.ResourceMgr.BResources.Load<Sprite>("img/goods/" + cfg.goods_picture);
				img_icon.SetNativeSize();
				img_icon.transform.localScale=Vector3.one*cfg.fix_zoom;
				txt_info.text = cfg.consume[1].ToString("N0");
				// A goods is unlocked when its limit is at most the course level; for example,
				// limit 3 with level 2 stays locked.
				isUnlock = cfg.limit<=tarCourse.level;
				isGet = false;
				// Both overlays start hidden: a locked goods shows obj_unlock, an unlocked but
				// unowned one shows the price panel obj_info, and an owned one shows neither.
				obj_unlock.localScale=Vector3.zero;
				obj_info.localScale=Vector3.zero;
				if (isUnlock)
				{
					for (int i = 0; i < DataManager.Data.goods.Count; i++)
					{
						if (DataManager.Data.goods[i] == cfg.Id)
						{
							isGet = true;
						}
					}

					if (isGet)
					{
						// An owned goods is in use only if map holds its id at its place; with
						// goods_place 1 this checks map[0].
						if (map[cfg.goods_place - 1] == cfg.Id)
						{
							subIndex = index;
						}
					}
					else
					{
						obj_info.localScale=Vector3.one;
					}
				}
				else
				{
					obj_unlock.localScale=Vector3.one;
				}

				isUse = subIndex == index;
				// Renames the object to its status label: in use, unused, not obtained or locked,
				// checked in that order.
				self.name = isUnlock ? isGet ? isUse ? "使用中" : "未使用" : "未获得" : "未解锁";
				callback?.Invoke();
			}

			public void Hide()
			{
				self.gameObject.SetActive(false);
			}

			private void OnClick()
			{
				BDebug.Log("当前索引是====="+(item_index).ToString());
				// While the guide is active, only the first slot of the first Item opens the popup
				// and advances the guide to LayoutRoom_Two; every other click is ignored until the
				// guide ends.
				if (index==0&& item_index==0&& DataManager.Data.isShowGuide)
				{
					Pop_GoodsInfo.Msg _msg = new Pop_GoodsInfo.Msg(goods, isUnlock, isGet, isUse, Callback, tarCourse.id);
			
					UIManager.Inst.ShowWindow(WinEnum.Pop_GoodsInfo, _msg, UILayer.Center);
					if (DataManager.Data.isShowGuide)
					{
						var setType = new Pop_NewGuide.SetType
						{
							type = Pop_NewGuide.GuideType.LayoutRoom_Two
						};
						UIManager.Inst.SendMessage(WinEnum.Pop_NewGuide, setType);
					}
				}else if(!DataManager.Data.isShowGuide)
				{
					Pop_GoodsInfo.Msg _msg = new Pop_GoodsInfo.Msg(goods, isUnlock, isGet, isUse, Callback, tarCourse.id);
			
					UIManager.Inst.ShowWindow(WinEnum.Pop_GoodsInfo, _msg, UILayer.Center);
				}
			}

			private void Callback()
			{
				// Buying only applies to unlocked goods not yet owned; for owned or locked goods
				// the confirm does nothing.
				if (isUnlock && !isGet)
				{
					// consume is a pair of kind and amount, and kind 1 is paid from JYB; for
					// example, consume {1, 500} with 300 JYB shows the shortage tip and stops.
					if (goods.consume[0] == 1)
					{
						if (DataManager.Data.JYB < goods.consume[1])
						{
							UIManager.Inst.SendMessage(WinEnum.Pop_Tips, new Pop_Tips.Msg{type = 0,msg = "金元宝不足"});
							return;
						}
						// Places the goods in map, records ownership and deducts the price before
						// refreshing this slot and closing the popup.
						map[goods.goods_place - 1] = goods.Id;
						DataManager.Data.goods.Add(goods.Id);
						DataManager.Inst.SetJYB(-goods.consume[1]);
						Show(goods,0);
						UIManager.Inst.CloseWindow(WinEnum.Pop_GoodsInfo);
						TaskManager.Inst.Complete();
						EventTraceManager.Inst.Uploading("unlockGoods",goods.Id.ToString());
					}
					else
					{
						BDebug.Log("其他消耗");
					}

					// reword is a pair of kind and amount: kind 2 adds to SW, and kind 3 raises
					// the course tuition and saves the course.
					if (goods.reword[0] == 2)
					{
						DataManager.Inst.SetSW(goods.reword[1]);
					}else if (goods.reword[0] == 3)
					{
						tarCourse.tuition += goods.reword[1];
						DataManager.Inst.SetCourse(tarCourse);
					}

					if (tarCourse.id == (int) CourseType.Athelet)
					{
						var newGoods = new Win_CourseClassroom.Msg_NewGoods(goods.Id);
						UIManager.Inst.SendMessage(WinEnum.Win_CourseClassroom, newGoods);
					}
					// Win_Info handles Msg_Return by closing its nowWin, which Open set to
					// Win_LayoutRoom, and showing the return window.
					UIManager.Inst.SendMessage(WinEnum.Win_Info, new Win_Info.Msg_Return());
				}
			}
			public void TaskShow(int goodsId)
			{
				if (goods != null)
				{
					if (goodsId == goods.Id )
					{
						OnClick();
						tarGoodsId = -1;
					}
				}
			}
		}
	}
}
