using System.Collections;
using SymeRa.Xml2Prefab;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The game's UI controls, driven through their public calls on hierarchies shaped as their code expects.</summary>
	public partial class UiControlTests : System.IDisposable
	{
		/// <summary>Leaves no scene behind (a started game's Lua state closes with it) for the tests after.</summary>
		public void Dispose() { PlayerLoop.Reset(); }

		static GameObject Go(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			return go;
		}

		static RenderContainer Rc(string name, Transform parent, float w, float h, LayoutType type = LayoutType.Auto, Anchor align = Anchor.TopLeft)
		{
			RenderContainer rc = Go(name, parent).AddComponent<RenderContainer>();
			rc.m_id = name; rc.m_size = new Vector2(w, h); rc.m_layout_type = type; rc.m_align = align;
			rc.m_pivot = UIWidget.Pivot.Center;
			return rc;
		}

		static void Near(float want, float got) { Assert.True(Mathf.Abs(want - got) < 0.01f, "want " + want + " got " + got); }

		[Fact]
		public void PageLayoutSplitsHeadBodyFootAndFlowsAutoChildren()
		{
			TestEnv.Reset();
			Transform win = Go("X_uiwindow").transform;
			RenderContainer page = Rc("X_page", win, 400, 600);
			Rc("head", page.transform, 400, 80, LayoutType.Aim, Anchor.TopCenter);
			RenderContainer body = Rc("body", page.transform, 400, 600, LayoutType.Aim, Anchor.CenterCenter);
			RenderContainer foot = Rc("foot", page.transform, 400, 60, LayoutType.Aim, Anchor.BottomCenter);
			RenderContainer a = Rc("a", body.transform, 100, 40), b = Rc("b", body.transform, 100, 40);
			RenderContainer wide = Rc("wide", body.transform, 300, 50);
			// Extend: the first child wraps the last one plus its borders (left, right, top, bottom).
			RenderContainer box = Rc("box", body.transform, 10, 10);
			box.m_auto_width = box.m_auto_height = true;
			RenderContainer bg = Rc("bg", box.transform, 0, 0, LayoutType.Extend);
			bg.m_border = new Vector4(10, 20, 5, 15);
			RenderContainer frame = Rc("frame", box.transform, 0, 0, LayoutType.Extend);
			frame.m_border = new Vector4(0, 0, 4, 0);
			RenderContainer content = Rc("content", box.transform, 100, 40);

			RenderTree tree = RenderUtil.GenerateRenderTree(win);
			RenderUtil.UpdateUI(tree);

			// window 600, head 80, foot 60: body 460, its top at the head's bottom: y = -10
			Assert.Equal(new Vector2(400, 460), body.m_size);
			Near(-10, body.transform.localPosition.y);
			Near(260, page.transform.Find("head").localPosition.y);
			Near(-270, foot.transform.localPosition.y);
			// Auto children flow left to right from the body's top-left, then wrap to a new row
			Near(-150, a.transform.localPosition.x); Near(210, a.transform.localPosition.y);
			Near(-50, b.transform.localPosition.x); Near(210, b.transform.localPosition.y);
			Near(-50, wide.transform.localPosition.x); Near(165, wide.transform.localPosition.y);
			Assert.Equal(new Vector2(130, 60), bg.m_size);
			Assert.Equal(new Vector2(130, 60), box.m_size);
			Near(-5, content.transform.localPosition.x); Near(5, content.transform.localPosition.y);
			// a middle Extend child wraps the last one with its own borders: 4 above, none below
			Near(-5, frame.transform.localPosition.x); Near(7, frame.transform.localPosition.y);
			Near(-135, box.transform.localPosition.x); Near(110, box.transform.localPosition.y);
		}

		[Fact]
		public void FullViewSetsAndReadsTheFootHeightOfItsFootedPages()
		{
			TestEnv.Reset();
			Transform win = Go("X_uiwindow").transform;
			Go("UICamera", win).AddComponent<Camera>();
			Rc("tip_pop_page", win, 400, 300);
			RenderContainer page = Rc("X_page", win, 400, 600);
			RenderContainer extra = Rc("foot_extra_height_root", Rc("foot", page.transform, 400, 60).transform, 400, 0);
			ViewBase view = win.gameObject.AddComponent<ViewBaseCSharp>();
			view.Init();
			Assert.True(view.IsFullView());
			// the pop page before it has no foot and is passed over
			view.SetFootExtra(30);
			Assert.Equal(30, extra.m_size.y);
			Assert.Equal(30, view.GetFootExtra());
		}

		[Fact]
		public void ClickAndDragBecomeWindowMessagesWithFormValues()
		{
			TestEnv.Reset();
			MsgManager.UnInit();
			Hashtable click = null, drag = null;
			MsgManager.AddListener("X:action_ok[1]", (Callback<Hashtable>)(ht => click = ht));
			MsgManager.AddListener("X:action_drag_ok[1]", (Callback<Hashtable>)(ht => drag = ht));
			Transform win = Go("X_uiwindow").transform;
			Transform form = Go("form", win).transform;
			form.gameObject.AddComponent<Form>();
			GameObject name = Go("name", form);
			name.AddComponent<UIInput>().value = "bob";
			name.AddComponent<FormParam>();
			GameObject age = Go("age", form);
			age.AddComponent<FormParam>();
			age.AddComponent<UILabel>().text = "12";
			GameObject ok = Go("ok[1]", form);
			ok.AddComponent<OnClickHandle>();
			ok.AddComponent<OnDragHandle>();

			UICamera.Notify(ok, "OnClick", null);
			Assert.NotNull(click);
			Assert.Equal("bob", click["name"]);
			Assert.Equal("12", click["age"]);
			Assert.Same(ok.transform, click["button"]);

			UICamera.Notify(ok, "OnDrag", new Vector2(3, 4));
			Assert.Equal(new Vector2(3, 4), drag["delta"]);
			Assert.Equal("bob", drag["name"]);

			// a press-triggered handle fires on press, not on click; outside a window nothing is sent
			click = null;
			ok.GetComponent<OnClickHandle>().trigger = OnClickHandle.Trigger.OnPress;
			UICamera.Notify(ok, "OnClick", null);
			Assert.Null(click);
			UICamera.Notify(ok, "OnPress", true);
			Assert.NotNull(click);
			// in a Lua window the click goes to the Lua click callback, the [..] part of the name left out
			string lua_action = null;
			OnClickHandle.SetClickCallback((a, t) => lua_action = a);
			win.gameObject.AddComponent<ViewBaseLua>();
			click = null;
			UICamera.Notify(ok, "OnPress", true);
			OnClickHandle.SetClickCallback(null);
			Assert.Equal("X:action_ok", lua_action);
			Assert.Null(click);
			win.name = "X";
			UICamera.Notify(ok, "OnPress", true);
			Assert.Null(click);
		}

		[Fact]
		public void ListPlacesNamedPooledItemsAndRecyclesThem()
		{
			TestEnv.Reset();
			RenderContainer list_rc = Rc("list", null, 0, 0);
			LYList list = list_rc.gameObject.AddComponent<LYList>();
			RenderContainer panel = Rc("panel", list.transform, 100, 100);
			panel.m_auto_height = true;
			list.m_objects_panel_trans = panel.transform;
			Rc("row", panel.transform, 100, 30).gameObject.AddComponent<UILabel>();
			System.Action<Transform, object, int> fill = (t, data, idx) => t.GetComponent<UILabel>().text = idx + ":" + data;

			list.AddItems("row", new object[] { "a", "b", "c" }, fill);
			list.UpdateView();
			// the template is hidden; three copies named like it stack from the top, the list takes their size
			Assert.Equal(4, panel.transform.childCount);
			Assert.False(panel.transform.GetChild(0).gameObject.activeSelf);
			for (int i = 0; i < 3; i++)
			{
				Transform row = panel.transform.GetChild(i + 1);
				Assert.Equal("row", row.name);
				Assert.Equal(i + ":" + "abc"[i], row.GetComponent<UILabel>().text);
				Near(30 - 30 * i, row.localPosition.y);
			}
			Assert.Equal(new Vector2(100, 90), list_rc.m_size);

			list.AddItems("row", new object[] { "x" }, fill);
			list.UpdateView();
			// the old rows go back to the pool and one of them is reused
			Assert.Equal(4, panel.transform.childCount);
			Transform last = panel.transform.GetChild(3);
			Assert.True(last.gameObject.activeSelf);
			Assert.Equal("0:x", last.GetComponent<UILabel>().text);
			Assert.Equal(1, panel.GetComponentsInChildren<UILabel>().Length);
			Assert.Equal(new Vector2(100, 30), list_rc.m_size);
		}

		static Transform Row(Transform pool)
		{
			Transform row = Rc("grid_list_item", pool, 600, 40).transform;
			Transform cells = Go("cell_content", row).transform;
			Go("cell_line_content", cells); Go("cell_item_content", cells);
			Transform bg = Go("row_bg_status", row).transform;
			LYTabGroup tabs = bg.gameObject.AddComponent<LYTabGroup>();
			foreach (string n in new[] { "dark_bg", "highlight_bg", "normal_bg", "header_bg" }) tabs.m_trans_list.Add(Go(n, bg).AddComponent<UISprite>().transform);
			return row;
		}

		[Fact]
		public void GridFillsCellsRowByRowWithColumnWidthsAndRowStyles()
		{
			TestEnv.Reset();
			RenderContainer doc = Rc("grid_doc", null, 600, 0);
			RenderContainer grid_rc = Rc("grid", doc.transform, 600, 0);
			LYGrid grid = grid_rc.gameObject.AddComponent<LYGrid>();
			RenderContainer panel = Rc("object_grid_list", grid.transform, 600, 100);
			panel.m_auto_height = true;
			grid.m_objects_panel_trans = grid.m_grid_root_trans = panel.transform;
			Transform pool = Go("pool", grid.transform).transform;
			grid.m_grid_pool_root = pool;
			Row(pool);
			Go("row_line_item", pool); Go("cell_item", pool); Go("cell_line", pool).AddComponent<UISprite>();
			Go("txt", pool).AddComponent<UILabel>();
			grid.m_col_style = "1:3"; grid.m_row_width = 600; grid.m_row_min_height = 40;

			grid.AddItems("txt", new object[] { 1, 2, 3, 4, 5 }, (t, d, i) => t.GetComponent<UILabel>().text = "v" + d, null);
			grid.UpdateView(3, -1);

			Transform row0 = panel.transform.Find("grid_list_item[0]"), row1 = panel.transform.Find("grid_list_item[1]");
			// first column 1/3 of 600, the other two share the rest: cells centred at -200, 0, 200, lines at -100, 100
			Transform cell = row1.Find("cell_content/cell_item_content/[2]cell_item");
			Assert.Equal("v5", cell.Find("txt").GetComponent<UILabel>().text);
			Near(0, cell.localPosition.x);
			Near(-200, row0.Find("cell_content/cell_item_content/[1]cell_item").localPosition.x);
			Near(100, row0.Find("cell_content/cell_line_content/[2]cell_line").localPosition.x);
			Assert.Equal(2, row0.Find("cell_content/cell_line_content").childCount);
			Assert.Equal(180, cell.Find("txt").GetComponent<UILabel>().width);
			// rows stack in the grid, which takes their height; row 0 is the header, row 1 a normal row
			Near(20, row0.localPosition.y); Near(-20, row1.localPosition.y);
			Near(80, grid_rc.m_size.y);
			Assert.True(row0.Find("row_bg_status/header_bg").gameObject.activeSelf);
			Assert.False(row0.Find("row_bg_status/normal_bg").gameObject.activeSelf);
			Assert.True(row1.Find("row_bg_status/normal_bg").gameObject.activeSelf);

			grid.AddItems("txt", new object[] { 7 }, null, null);
			grid.UpdateView(3, 0);
			Assert.Equal("grid_list_item[0]", panel.transform.GetChild(0).name);
			Assert.True(panel.transform.GetChild(0).Find("row_bg_status/highlight_bg").gameObject.activeSelf);
			Near(40, grid_rc.m_size.y);
		}

		[Fact]
		public void GridEditorPreviewWithOnlyItsOwnPrefabsPlacesNothing()
		{
			TestEnv.Reset();
			LYGrid grid = Rc("grid", Rc("grid_doc", null, 600, 0).transform, 600, 0).gameObject.AddComponent<LYGrid>();
			Transform panel = grid.m_objects_panel_trans = grid.m_grid_root_trans = Rc("object_grid_list", grid.transform, 600, 100).transform;
			Transform pool = grid.m_grid_pool_root = Go("pool", grid.transform).transform;
			Row(pool);
			Go("row_line_item", pool); Go("cell_item", pool); Go("cell_line", pool);
			grid.m_col_style = "1:3"; grid.m_row_width = 600;
			grid.SetEditorItems(3, 1, 2);
			grid.UseEditorItems();
			Assert.Equal(0, panel.childCount);
		}

		static bool On(Transform t, string path) { return t.Find(path).gameObject.activeSelf; }

		[Fact]
		public void ButtonAndTabGroupsSwitchTheirTabs()
		{
			TestEnv.Reset();
			ButtonGroup group = new ButtonGroup();
			ButtonGroupGameobject group_go = Go("group").AddComponent<ButtonGroupGameobject>();
			TabGroup tabs = new TabGroup();
			TabGroupGameobject tabs_go = Go("tabs").AddComponent<TabGroupGameobject>();
			Transform[] buttons = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				Transform b = buttons[i] = Go("tab" + i).transform, bg = Go("bg", b).transform;
				foreach (string n in new[] { "tab_selected_bg", "tab_unselect_bg", "select_lb", "unselect_lb" }) Go(n, bg);
				group.AddButtonInGroup(b); group_go.button_list.Add(b);
				tabs.AddTab(Go("page" + i).transform); tabs_go.m_tab.Add(Go("page" + i).transform);
			}
			Assert.True(group.ClickObjectLabel("tab1"));
			Assert.Same(buttons[1], group.LastClickObj());
			Assert.True(On(buttons[1], "bg/tab_selected_bg") && On(buttons[1], "bg/select_lb"));
			Assert.False(On(buttons[1], "bg/tab_unselect_bg") || On(buttons[0], "bg/tab_selected_bg") || On(buttons[0], "bg/select_lb"));
			Assert.False(group.ClickOnObject("none"));
			Assert.Same(buttons[1], group.LastClickObj());
			group_go.ClickOnObject(buttons[2].gameObject);
			Assert.True(On(buttons[2], "bg/tab_selected_bg"));
			Assert.False(On(buttons[1], "bg/tab_selected_bg"));
			group.ResetButton();
			Assert.Null(group.LastClickObj());
			Assert.False(On(buttons[2], "bg/tab_selected_bg"));

			tabs.SetTab("page2");
			tabs_go.SetTab(tabs_go.m_tab[0]);
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(i == 2, tabs.m_tab[i].gameObject.activeSelf);
				Assert.Equal(i == 0, tabs_go.m_tab[i].gameObject.activeSelf);
			}
		}

		static UISprite Widget(string name, Transform parent, int w, int h)
		{
			UISprite sp = Go(name, parent).AddComponent<UISprite>();
			sp.width = w; sp.height = h;
			return sp;
		}

		static void FramesUntil(System.Func<bool> done)
		{
			for (int i = 0; i < 300 && !done(); i++) { System.Threading.Thread.Sleep(10); TestEnv.Frames(1); }
			Assert.True(done());
		}

		/// <summary>A vertical scroll view as its prefab holds it: a camera (draggable, with a collider and a
		/// viewport) over a panel of five 100x100 items, a scroll bar; the view is 300 high.</summary>
		static T ScrollView<T>(out Transform panel, string[] items) where T : LYScrollView
		{
			T sv = Go("scroll_view").AddComponent<T>();
			sv.m_dirction = LYScrollView.ScrollDirction.Vertical;
			Transform cam = Go("camera", sv.transform).transform;
			cam.gameObject.AddComponent<Camera>().orthographicSize = 150;
			cam.gameObject.AddComponent<UIDraggableCamera>();
			cam.gameObject.AddComponent<BoxCollider>();
			LYViewport vp = cam.gameObject.AddComponent<LYViewport>();
			vp.topLeft = Go("top_left", sv.transform).transform; vp.bottomRight = Go("bottom_right", sv.transform).transform;
			sv.m_camera_trans = cam;
			RenderContainer prc = Rc("panel", sv.transform, 100, 10);
			prc.m_auto_height = true;
			panel = sv.m_objects_panel_trans = prc.transform;
			foreach (string name in items)
			{
				RenderContainer item = Rc(name, panel, 100, 100);
				Widget("bg", item.transform, 100, 100).gameObject.AddComponent<UILabel>();
				item.gameObject.AddComponent<BoxCollider>();
			}
			UIScrollBar bar = Go("bar", sv.transform).AddComponent<UIScrollBar>();
			bar.backgroundWidget = Widget("back", bar.transform, 10, 10);
			sv.m_scroll_bar = bar;
			TestEnv.Frames(1);
			sv.UpdateViewPort(new Vector3(-50, 150, 0), new Vector3(50, -150, 0));
			return sv;
		}

		[Fact]
		public void ScrollViewSpringsBackPastItsEndsAndFiresTopAndBottomCallbacks()
		{
			TestEnv.Reset();
			LYScrollView sv = ScrollView<LYScrollView>(out Transform panel, new[] { "item0", "item1", "item2", "item3", "item4" });
			sv.UpdateView(true);
			Transform cam = sv.m_camera_trans;
			int top = 0, bottom = 0;
			sv.SetDragTopCallback(() => top++);
			sv.SetDragBottomCallback(() => bottom++);
			Assert.Equal(300, sv.m_scroll_bar.backgroundWidget.height);
			Vector3 rest = cam.localPosition;
			GameObject item = panel.Find("item2").gameObject;
			Assert.NotNull(item.GetComponent<UIDragCamera>());

			// a drag past the bottom end: released, the bottom callback fires and the camera springs back
			UICamera.Notify(item, "OnPress", true);
			UICamera.Notify(item, "OnDrag", new Vector2(0, 120));
			Near(rest.y - 120, cam.localPosition.y);
			UICamera.Notify(item, "OnPress", false);
			Assert.Equal((0, 1), (top, bottom));
			FramesUntil(() => Mathf.Abs(cam.localPosition.y - rest.y) < 0.5f);
			// the 500 high content sits at one end of the 300 high view; the bar shows the visible share
			TestEnv.Frames(1);
			Near(0.6f, sv.m_scroll_bar.barSize);

			// within the content no callback; past the top end the top callback
			UICamera.Notify(item, "OnPress", true);
			UICamera.Notify(item, "OnDrag", new Vector2(0, -150));
			UICamera.Notify(item, "OnPress", false);
			Assert.Equal((0, 1), (top, bottom));
			UICamera.Notify(item, "OnPress", true);
			UICamera.Notify(item, "OnDrag", new Vector2(0, -120));
			UICamera.Notify(item, "OnPress", false);
			Assert.Equal((1, 1), (top, bottom));
			FramesUntil(() => Mathf.Abs(cam.localPosition.y - (rest.y + 200)) < 0.5f);
		}

		[Fact]
		public void ScrollViewBarFollowsItsFirstUpdateAndCallbacksSetAgainFireOnce()
		{
			TestEnv.Reset();
			LYScrollView sv = ScrollView<LYScrollView>(out Transform panel, new[] { "item0", "item1", "item2", "item3", "item4" });
			sv.UpdateView(true);
			// the bar is worked out from the content just laid out: 300 of 500 visible, the view at its bottom end
			Near(0.6f, sv.m_scroll_bar.barSize);
			Near(1f, sv.m_scroll_bar.value);

			// the callbacks set again, as on each refresh of a list: one call per release all the same
			int refresh = 0;
			for (int i = 0; i < 2; i++) sv.SetDragCallback(null, null, () => refresh++);
			GameObject item = panel.Find("item2").gameObject;
			UICamera.Notify(item, "OnPress", true);
			UICamera.Notify(item, "OnDrag", new Vector2(0, 120));
			UICamera.Notify(item, "OnPress", false);
			Assert.Equal(1, refresh);

			// an immediate preview has finished when it returns
			bool done = false;
			Assert.True(sv.PreviewTrans("item4", true, () => done = true));
			Assert.True(done);
		}

		[Fact]
		public void ListViewKeepsOnlyItemsNearTheCameraAndJumpsToAnIndex()
		{
			TestEnv.Reset();
			LYListView lv = ScrollView<LYListView>(out Transform panel, new[] { "row" });
			lv.m_drag_forward = true;
			TestEnv.Frames(1);
			object[] data = new object[40];
			for (int i = 0; i < data.Length; i++) data[i] = "r" + i;
			System.Collections.Generic.List<int> filled = new System.Collections.Generic.List<int>();
			lv.AddItems("row", true, data, (t, d, i) => { filled.Add(i); t.Find("bg").GetComponent<UILabel>().text = (string)d; });
			lv.UpdateView(true);

			// the 300 high view plus its load-ahead band fills the first rows only, stacked from the view's top
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, filled.ToArray());
			Transform Row(string text) { foreach (UILabel l in panel.GetComponentsInChildren<UILabel>()) if (l.text == text) return l.transform.parent; return null; }
			Near(100, Row("r0").localPosition.y);
			Near(-600, Row("r7").localPosition.y);
			Assert.True(lv.IsPreviewIndex(1));
			Assert.False(lv.IsPreviewIndex(5));
			int active = panel.GetComponentsInChildren<RenderContainer>().Length;
			Assert.True(active < 15, "active rows " + active);

			lv.PreviewIndex(30, true, null);
			// the camera is over row 30; rows there are filled into reused transforms, the first rows are let go
			Near(100 - 3000, Row("r30").localPosition.y);
			Assert.True(lv.IsPreviewIndex(30));
			Assert.False(lv.IsPreviewIndex(1));
			Assert.True(Mathf.Abs(lv.m_camera_trans.localPosition.y - (100 - 3000)) < 150);
			Assert.True(panel.GetComponentsInChildren<RenderContainer>().Length < 25);
		}

		[Fact]
		public void ListViewSpacesBlocksDrawsRowsScrolledIntoViewAndMeasuresANewList()
		{
			TestEnv.Reset();
			var rules = typeof(LYUI).GetField("s_block_spacing_list", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			rules.SetValue(null, new System.Collections.Generic.List<LYBlockSpacingInfo> { new LYBlockSpacingInfo { upId = "head", downId = "row", spacing = 20 } });
			try
			{
				LYListView lv = ScrollView<LYListView>(out Transform panel, new[] { "head", "row" });
				lv.m_drag_forward = true;
				TestEnv.Frames(1);
				object[] data = new object[39];
				for (int i = 0; i < data.Length; i++) data[i] = "r" + (i + 1);
				System.Action<Transform, object, int> fill = (t, d, i) => t.Find("bg").GetComponent<UILabel>().text = (string)d;
				lv.AddItems("head", true, new object[] { "r0" }, fill);
				lv.AddItems("row", true, data, fill);
				lv.UpdateView(true);
				Transform Row(string text) { foreach (UILabel l in panel.GetComponentsInChildren<UILabel>()) if (l.text == text) return l.transform.parent; return null; }
				// the rule puts 20 between the head block and the row block below it, none between rows
				Near(100, Row("r0").localPosition.y);
				Near(-20, Row("r1").localPosition.y);
				Near(-120, Row("r2").localPosition.y);

				// 600 further down, rows first placed now (row 12 at -1120) are drawn too
				lv.m_camera_trans.localPosition += new Vector3(0, -600, 0);
				TestEnv.Frames(1);
				Near(-1120, Row("r12").localPosition.y);
				// an immediate jump to a row says at once that it is done
				bool shown = false;
				lv.PreviewIndex(30, true, () => shown = true);
				Assert.True(shown);

				// a one-row list after it is measured anew: it fits the view, so the bar is full
				lv.AddItems("row", true, new object[] { "x" }, fill);
				lv.UpdateView(true);
				Assert.Equal(1f, lv.m_scroll_bar.barSize);

				// laid out upward from the view's bottom, the head still sits 20 above the rows
				lv.m_drag_forward = false;
				lv.AddItems("head", true, new object[] { "h" }, fill);
				lv.AddItems("row", true, new object[] { "a", "b" }, fill);
				lv.UpdateView(true);
				Near(Row("a").localPosition.y + 120, Row("h").localPosition.y);
			}
			finally { rules.SetValue(null, null); }
		}

		/// <summary>A slider whose bar widgets hang beside the object the control's marks go under.</summary>
		static T Slider<T>(string name, int width, out UISlider slider) where T : UIWidget
		{
			Transform bar = Go("bar").transform;
			slider = Go(name, bar).AddComponent<UISlider>();
			T fg = Go("fg", bar).AddComponent<T>();
			fg.width = width;
			slider.foregroundWidget = fg;
			slider.backgroundWidget = Widget("bg", bar, width, 10);
			return fg;
		}

		static string Label(Transform t, string path) { return t.Find(path).GetComponent<UILabel>().text; }

		[Fact]
		public void ProgressMarksItsValuesAndPlacesTheThumb()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			Slider<UISprite>("progress", 300, out UISlider slider);
			slider.thumb = Go("thumb", slider.transform).transform;
			Go("exp_value", slider.transform).AddComponent<UILabel>();
			MyProgress progress = slider.gameObject.AddComponent<MyProgress>();

			var values = new System.Collections.Generic.List<int> { 10, 30 };
			progress.InitProgress(values, 20);
			// markers 0, 10, 30 spread over 300; 20 lies half way in the second of two segments
			Assert.Equal("20", Label(slider.transform, "exp_value"));
			var marks = new System.Collections.Generic.List<Transform>();
			foreach (Transform c in slider.transform) if (c.name == "progress_thumb" && c.gameObject.activeSelf) marks.Add(c);
			Assert.Equal(3, marks.Count);
			Near(150, marks[1].localPosition.x);
			Assert.Equal("30", Label(marks[2], "label"));
			Near(0.75f, slider.value);
			Near(225, slider.thumb == null ? slider.transform.Find("thumb").localPosition.x : -1);
			// a refresh with the same list finds it as it was given
			progress.InitProgress(values, 20);
			Assert.Equal(new[] { 10, 30 }, values);
			Near(0.75f, slider.value);
		}

		[Fact]
		public void OffsetProgressFillsBySegmentLessTheBorderShare()
		{
			TestEnv.Reset();
			UITexture fg = Slider<UITexture>("progress", 300, out UISlider slider);
			fg.border = new Vector4(30, 0, 0, 0);
			Transform mark = Go("mark", slider.transform).transform;
			Go("label_desc", mark).AddComponent<UILabel>(); Go("split_sp", mark);
			MyOffsetProgress progress = slider.gameObject.AddComponent<MyOffsetProgress>();

			progress.InitProgress(new System.Collections.Generic.List<int> { 100, 200, 300 }, 0);
			Assert.Equal(3, slider.transform.childCount);
			Assert.Equal("(300)", Label(slider.transform.GetChild(2), "label_desc"));
			Assert.False(slider.transform.GetChild(2).Find("split_sp").gameObject.activeSelf);
			// a third of the bar each; the border's share (30/300) shrinks from full at the first segment to none at the last
			progress.SetSliderValue(50);
			Near(0.5f / 3 - 0.1f, slider.value);
			progress.SetSliderValue(150);
			Near(1.5f / 3 - 0.05f, slider.value);
			progress.SetSliderValue(250);
			Near(2.5f / 3, slider.value);
			progress.SetSliderValue(300);
			Near(1, slider.value);
		}

		[Fact]
		public void StepBarPlacesStepsAndFillsBetweenThem()
		{
			TestEnv.Reset();
			Slider<UISprite>("steps", 300, out UISlider slider);
			LYProgressStepBar bar = slider.gameObject.AddComponent<LYProgressStepBar>();
			Transform item = Go("step_item", Go("step_root", bar.transform).transform).transform;
			Go("label_desc", item).AddComponent<UILabel>(); Go("split_sp", item);

			bar.UpdateView(300, new long[] { 100, 200, 400 });
			Transform root = bar.transform.Find("step_root");
			var steps = new System.Collections.Generic.List<Transform>();
			foreach (Transform c in root) if (c.gameObject.activeSelf) steps.Add(c);
			Assert.Equal(3, steps.Count);
			Assert.Equal(new[] { -50f, 50f, 150f }, steps.ConvertAll(t => t.localPosition.x).ToArray());
			Assert.Equal("(400)", Label(steps[2], "label_desc"));
			Assert.False(steps[2].Find("split_sp").gameObject.activeSelf);
			Near(0.5f / 3 + 2f / 3, bar.GetComponent<UISlider>().value);
			bar.UpdateView(50, null);
			Near(0.5f / 3, bar.GetComponent<UISlider>().value);
			Assert.Equal(4, root.childCount);
		}

		[Fact]
		public void PercentSizesButtonsByChanceAndSelectsOne()
		{
			TestEnv.Reset();
			RenderContainer rc = Rc("percent", null, 500, 40);
			LYPercent percent = rc.gameObject.AddComponent<LYPercent>();
			Transform grid = Go("grid_root", rc.transform).transform;
			for (int i = 0; i < 3; i++)
			{
				Transform btn = Widget("[" + i + "]equip_quality_btn", grid, 10, 10).transform;
				Go("desc", btn).AddComponent<UILabel>();
				LYTabGroup tabs = btn.gameObject.AddComponent<LYTabGroup>();
				tabs.m_trans_list.Add(Go("selected_tab_status", btn).transform);
				tabs.m_trans_list.Add(Go("unselect_tab_status", btn).transform);
			}
			percent.SetData(3, new object[] { 50, 30.0, "20" }, 1);
			percent.UpdateView();
			// 60% of 500 shared equally, 40% by chance: 200, 160, 140 wide, packed from the left edge
			int[] widths = { 200, 160, 140 }; float[] xs = { -150, 30, 180 };
			for (int i = 0; i < 3; i++)
			{
				Transform btn = grid.GetChild(i);
				Assert.Equal(widths[i], btn.GetComponent<UISprite>().width);
				Near(xs[i], btn.localPosition.x);
				Assert.Equal(i == 1, btn.Find("selected_tab_status").gameObject.activeSelf);
			}
			Assert.Equal("30", Label(grid.GetChild(1), "desc"));

			// No positive chance: three equal slots for one chance, the missing ones read 0.
			percent.SetData(3, new object[] { 0 }, 0);
			percent.UpdateView();
			Assert.Equal(166, grid.GetChild(2).GetComponent<UISprite>().width);
			Assert.Equal("0", Label(grid.GetChild(2), "desc"));
		}

		[Fact]
		public void RewardPicksItsLookByRewardType()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			RenderContainer slot = Rc("reward_slot", null, 80, 60);
			slot.gameObject.AddComponent<UISprite>().depth = 5;
			LYReward reward = slot.gameObject.AddComponent<LYReward>();
			reward.scale = 2;

			reward.UpdateView(new Reward { m_type = (int)RewardType.EquipMatter, m_level = 3, m_show_dialog = true });
			Assert.Equal(1, slot.transform.childCount);
			Transform look = slot.transform.GetChild(0);
			Assert.Equal("reward_slot", look.name);
			Assert.Equal("LV.3", Label(look, "level_info/level"));
			Assert.Equal(9, look.Find("level_info/level").GetComponent<UILabel>().depth);
			Assert.Equal(7, look.Find("equipment_icon").GetComponent<UIWidget>().depth);
			Assert.Equal(new Vector3(40, 30, 0), look.GetComponent<BoxCollider>().size);
			Assert.True(look.GetComponent<BoxCollider>().enabled);
			Assert.False(slot.GetComponent<UISprite>().enabled);

			// another type replaces the look; an empty chest uses the equipment look
			reward.UpdateView(new Reward { m_type = (int)RewardType.Item });
			Assert.Equal(1, slot.transform.childCount);
			Assert.Null(slot.transform.GetChild(0).Find("equipment_icon"));
			Assert.False(slot.transform.GetChild(0).GetComponent<BoxCollider>().enabled);
			reward.UpdateView(new Reward { m_type = (int)RewardType.Empty, m_is_chest = true });
			Assert.NotNull(slot.transform.GetChild(0).Find("equipment_icon"));
			Assert.Null(slot.transform.GetChild(0).Find("level_info"));
		}

		[Fact]
		public void StaticLocalizeTextsFollowBaseLocalize()
		{
			TestEnv.Reset();
			var words = new System.Collections.Generic.Dictionary<string, string> { { "hello", "Bonjour" }, { "ok", "D'accord" }, { "icon", "icon_fr" } };
			BaseLocalize.SetGet(k => words.TryGetValue(k, out string v) ? v : null);
			UILabel title = Go("title").AddComponent<UILabel>();
			title.text = "hello";
			title.gameObject.AddComponent<StaticLocalize>();
			// a label with no key is keyed by its own text and translated when enabled
			Assert.Equal("Bonjour", title.text);

			UIInput input = Go("input").AddComponent<UIInput>();
			input.label = Go("label", input.transform).AddComponent<UILabel>();
			input.value = "typed";
			input.label.gameObject.AddComponent<StaticLocalize>().key = "ok";
			UIButton button = Go("button").AddComponent<UIButton>();
			UISprite sprite = button.gameObject.AddComponent<UISprite>();
			button.tweenTarget = button.gameObject;
			button.gameObject.AddComponent<StaticLocalize>().key = "icon";
			StaticLocalize unknown = Go("unknown").AddComponent<UILabel>().gameObject.AddComponent<StaticLocalize>();
			unknown.key = "missing";
			unknown.GetComponent<UILabel>().text = "kept";

			words["hello"] = "Hallo";
			BaseLocalize.LocalizeAll();
			Assert.Equal("Hallo", title.text);
			Assert.Equal("D'accord", input.defaultText);
			Assert.Equal("typed", input.value);
			Assert.Equal("icon_fr", sprite.spriteName);
			Assert.Equal("icon_fr", button.normalSprite);
			Assert.Equal("kept", unknown.GetComponent<UILabel>().text);
			// a disabled one is no longer followed
			title.gameObject.SetActive(false);
			words["hello"] = "Hola";
			BaseLocalize.LocalizeAll();
			Assert.Equal("Hallo", title.text);
			BaseLocalize.SetGet(null);
		}

		[Fact]
		public void UIAnimationStepsThroughItsSpritesOnce()
		{
			TestEnv.Reset();
			UIAtlas atlas = Go("atlas").AddComponent<UIAtlas>();
			foreach (string n in new[] { "run_03", "walk_01", "run_01", "run_02" }) atlas.spriteList.Add(new UISpriteData { name = n, width = 20, height = 30 });
			UISprite sprite = Go("hero").AddComponent<UISprite>();
			sprite.atlas = atlas;
			TestEnv.Frames(1);
			MyUIAnimation anim = sprite.gameObject.AddComponent<MyUIAnimation>();
			anim.mPrefix = "run_"; anim.mFPS = 10; anim.loop = false;
			var seen = new System.Collections.Generic.List<string>();
			FramesUntil(() =>
			{
				if (sprite.spriteName != null && (seen.Count == 0 || seen[seen.Count - 1] != sprite.spriteName)) seen.Add(sprite.spriteName);
				return !anim.isPlaying;
			});
			Assert.Equal(new[] { "run_01", "run_02", "run_03" }, seen.ToArray());
			Assert.Equal(3, anim.frames);
			Assert.Equal(20, sprite.width);
		}

		/// <summary>A 400 wide marquee whose pool holds a 200 wide "notice" item with a label.</summary>
		static LYMarquee Marquee(out Transform panel)
		{
			RenderContainer rc = Rc("marquee", null, 400, 40);
			LYMarquee marquee = rc.gameObject.AddComponent<LYMarquee>();
			panel = marquee.m_objects_panel_trans = Go("panel", rc.transform).transform;
			Rc("text", Rc("notice", panel, 200, 40).transform, 100, 40).gameObject.AddComponent<UILabel>();
			marquee.SetEditorItems(0, -1, null, "h:1");
			return marquee;
		}

		[Fact]
		public void MarqueeSlidesItsItemsAcrossInTurn()
		{
			TestEnv.Reset();
			LYMarquee marquee = Marquee(out Transform panel);
			marquee.AddItems("notice", new object[] { "a", "b" }, (t, d, i) => t.GetComponentInChildren<UILabel>().text = (string)d, false);
			marquee.UpdateView(0, -1);

			Transform a = null, b = null;
			foreach (UILabel l in panel.GetComponentsInChildren<UILabel>(true)) { if (l.text == "a") a = l.transform.parent; if (l.text == "b") b = l.transform.parent; }
			// one item at a time, from just past the right edge (200 + 100) towards just past the left
			Assert.True(a.gameObject.activeSelf && !b.gameObject.activeSelf);
			Near(300, a.localPosition.x);
			FramesUntil(() => a.localPosition.x < 100);
			Assert.True(a.localPosition.x > -300);
			FramesUntil(() => b.gameObject.activeSelf);
			Assert.False(a.gameObject.activeSelf);
			Near(0, a.localPosition.x);
			Assert.True(b.localPosition.x > 200);
		}

		[Fact]
		public void MarqueeShowsOnlyTheListOfItsLastUpdateView()
		{
			TestEnv.Reset();
			LYMarquee marquee = Marquee(out Transform panel);
			System.Action<Transform, object, int> set = (t, d, i) => t.GetComponentInChildren<UILabel>().text = (string)d;
			string Shown() { var l = new System.Collections.Generic.List<string>(); foreach (UILabel x in panel.GetComponentsInChildren<UILabel>()) l.Add(x.text); return string.Join(",", l); }
			Transform Item(string text) { foreach (UILabel l in panel.GetComponentsInChildren<UILabel>()) if (l.text == text) return l.transform.parent; return null; }
			marquee.AddItems("notice", new object[] { "a", "b" }, set, false);
			marquee.UpdateView(0, -1);

			// a new item staged and shown while "b" scrolls: the new list alone, its item starting past the right edge
			FramesUntil(() => Shown() == "b" && Item("b").localPosition.x < 100);
			marquee.AddItems("notice", new object[] { "c" }, set, false);
			marquee.UpdateView(0, -1);
			Assert.Equal("c", Shown());
			Near(300, Item("c").localPosition.x);
			// nothing staged since: nothing shown
			marquee.UpdateView(0, -1);
			Assert.Equal("", Shown());
			TestEnv.Frames(3);
			Assert.Equal("", Shown());
		}

		[Fact]
		public void DynamicObjListLaysOutRowsNearTheCameraAndRecyclesThem()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			Transform panel = ViewInWindow("list_panel", out Transform win);
			Transform grid = Go("grid", panel).transform;
			foreach (var (name, h) in new[] { ("row_a", 50), ("row_b", 100) })
			{
				UILabel row = Go(name, grid).AddComponent<UILabel>();
				row.width = 100; row.height = h;
				row.gameObject.AddComponent<BoxCollider>();
			}
			DynamicObjList list = new DynamicObjList();
			list.Init(panel, grid);
			list.SetDynamic((t, i) => t.GetComponent<UILabel>().text = i.ToString());
			var names = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 20; i++) names.Add(i % 2 == 0 ? "row_a" : "row_b");

			// the 200 high view and a quarter of it around: rows 0 to 2, stacked down from the view's top
			list.SetLayerMaxIdx(names);
			string Shown() { var l = new System.Collections.Generic.List<string>(); foreach (UILabel x in grid.GetComponentsInChildren<UILabel>()) l.Add(x.text + x.name); l.Sort(); return string.Join(",", l); }
			Assert.Equal("0row_a,1row_b,2row_a", Shown());
			Transform row2 = list.GetTransfromList().Find(t => t.GetComponent<UILabel>().text == "2");
			Near(-175, row2.localPosition.y);
			Near(100, grid.localPosition.y);

			// dragged 300 down the list, the first rows go back to the pool and rows 3 to 7 are laid out
			Transform camera = panel.Find("list_panel_scroll_camera");
			UICamera.Notify(row2.gameObject, "OnPress", true);
			UICamera.Notify(row2.gameObject, "OnDrag", new Vector2(0, 300));
			Near(-300, camera.localPosition.y);
			TestEnv.Frames(1);
			Assert.Equal("3row_b,4row_a,5row_b,6row_a,7row_b", Shown());
			Assert.True(grid.childCount <= 9, "children " + grid.childCount);
			UICamera.Notify(row2.gameObject, "OnPress", false);

			// cut to two rows in place, the items past them hold no row; a new list takes every item back and fills from the top
			list.SetLayerMaxIdx(names.GetRange(0, 2), false);
			list.SetLayerMaxIdx(names);
			Assert.Equal("0row_a,1row_b,2row_a,3row_b", Shown());

			// a fixed grid of two 100 wide, 50 high columns: row centres half a row down
			Transform cells_panel = Go("cells_panel", win).transform;
			cells_panel.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 200, 0);
			Transform cells = Go("cells", cells_panel).transform;
			Go("cell", cells);
			DynamicObjList fixed_list = new DynamicObjList();
			fixed_list.Init(cells_panel, cells, 50, 100, 2);
			System.Collections.Generic.List<Transform> made = fixed_list.LuaInstantiate(3);
			Assert.Equal(new Vector3(100, -25, 0), made[1].localPosition);
			Assert.Equal(new Vector3(0, -75, 0), made[2].localPosition);
		}
	}
}
