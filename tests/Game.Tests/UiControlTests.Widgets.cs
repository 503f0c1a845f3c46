/*
 * Checks the smaller UI controls one at a time. Each test starts from TestEnv.Reset and builds a
 * GameObject hierarchy shaped as the control expects, using the Go, Widget and ViewInWindow
 * helpers. It then calls the control's public methods and reads back labels, depths, positions,
 * sizes or active flags. Controls that act over time are advanced with TestEnv.Frames or
 * FramesUntil, which polls for at most 300 frames and then asserts the condition. Input is
 * simulated by sending NGUI event names to objects through UICamera.Notify.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The smaller controls: texts, wrappers, pools, drags, icons and animations.</summary>
	public partial class UiControlTests
	{
		[Fact]
		public void ViewDocSetsTextsByPathAndFillsPlaceholders()
		{
			TestEnv.Reset();
			LYViewDoc doc = Go("doc").AddComponent<LYViewDoc>();
			UILabel title = Go("title", doc.transform).AddComponent<UILabel>();
			UILabel body = Go("body", Go("panel", doc.transform).transform).AddComponent<UILabel>();
			// Each line pairs a child path with a numeric id; the asserted id list shows that
			// "note" (no id) and "bad x" (non-numeric id) add nothing.
			doc.m_doc = "title 101\npanel/body 102\nnote\nbad x\n";
			doc.Init();
			Assert.Equal(new[] { 101, 102 }, doc.GetIdList());
			string many = "";
			// The second text is made of eleven tokens, STRING0 to STRING10, each followed by a
			// semicolon; it reaches the body label through the LYDynDoc attached to it.
			for (int i = 0; i <= 10; i++) many += "STRING" + i + ";";
			doc.SetTexts(new[] { "Title", many });
			Assert.Equal("Title", title.text);
			LYDynDoc dyn = body.GetComponent<LYDynDoc>();
			Assert.Equal(102, dyn.m_id);
			string[] args = new string[11];
			// args holds "a" to "k", one per token, so a correct fill gives the letters joined by
			// semicolons.
			for (int i = 0; i <= 10; i++) args[i] = ((char)('a' + i)).ToString();
			dyn.SetLocalText(args);
			// placeholders 10 and up are not taken for placeholder 1 followed by a digit
			Assert.Equal("a;b;c;d;e;f;g;h;i;j;k;", body.text);
		}

		[Fact]
		public void UITransformWrapsWidgetStateOfANamedChild()
		{
			TestEnv.Reset();
			Transform root = Go("root").transform;
			UILabel name = Go("name", Go("box", root).transform).AddComponent<UILabel>();
			Go("panel", root).AddComponent<UIPanel>();
			MeshRenderer fx = Go("fx", root).AddComponent<MeshRenderer>();
			WidgetOffsetOrder order = Go("order", root).AddComponent<WidgetOffsetOrder>();
			order.widgets = new UIWidget[] { name, Go("w2", order.transform).AddComponent<UISprite>() };

			TransContainer tc = new TransContainer(root);
			tc.Prepare(new[] { "name" });
			tc["name"].text = "Ann";
			Assert.Equal("Ann", name.text);
			// A missing name gives a wrapper that reports IsNULL rather than null; UITransform's
			// own indexer returns null instead, as the last assert shows.
			Assert.True(tc["missing"].IsNULL());
			Assert.Equal("Ann", new NeedTrans(root, new[] { "name", "fx" })["name"].GetComponent<UILabel>().text);

			UITransform ut = tc.root;
			// Setting the layer on the root reaches the MeshRenderer and the UIPanel further down.
			ut.sortingLayerID = 3;
			Assert.Equal(3, fx.sortingLayerID);
			Assert.Equal(3, root.Find("panel").GetComponent<UIPanel>().sortingLayerId);
			ut["box"].depth = 7;
			Assert.Equal(7, name.depth);
			// The offset is applied by position in order.widgets: the first, the name label, gets
			// 20 and replaces its depth of 7; the second gets 21.
			ut.widgetOffsetOrder = 20;
			Assert.Equal(20, name.depth);
			Assert.Equal(21, order.widgets[1].depth);
			ut["box"].active = false;
			Assert.False(root.Find("box").gameObject.activeSelf);
			Assert.Null(ut["nothing"]);
		}

		[Fact]
		public void DragReportsLeftOrRightSwipesPastItsDistance()
		{
			TestEnv.Reset();
			LYDrag drag = Go("swipe").AddComponent<LYDrag>();
			string got = "";
			drag.SetCallback(() => got += "L", () => got += "R", 30);
			// The x distance is split over two drags and only the first carries y, so a swipe
			// totals (x, y).
			void Swipe(float x, float y)
			{
				UICamera.Notify(drag.gameObject, "OnPress", true);
				UICamera.Notify(drag.gameObject, "OnDrag", new Vector2(x / 2, y));
				UICamera.Notify(drag.gameObject, "OnDrag", new Vector2(x / 2, 0));
				UICamera.Notify(drag.gameObject, "OnPress", false);
			}
			// -40 and 40 pass the distance of 30 and give L and R; 20 falls short; -40 with 50 of
			// vertical movement gives nothing.
			Swipe(-40, 5); Swipe(40, 0); Swipe(20, 0); Swipe(-40, 50);
			Assert.Equal("LR", got);
		}

		[Fact]
		public void PoolsHandOutCopiesOfTheirTemplatesAndTakeThemBack()
		{
			TestEnv.Reset();
			Transform list = Go("list", Go("win").transform).transform;
			Go("row", list); Go("head", list);
			ListItemPool items = new ListItemPool();
			// Init takes the children as templates and removes them from the list.
			items.Init(list);
			Assert.Equal(0, list.childCount);
			Transform row = items.AddItem("row");
			Assert.Equal(list, row.parent);
			Assert.Null(items.AddItem("none"));
			items.ReturnItems();
			Assert.Equal(0, list.childCount);

			GameObjectPool pool = new GameObjectPool();
			Transform empty = Go("empty").transform;
			pool.Init(empty);
			GameObject effect = new GameObject("effect");
			// The template is registered by its name, and Get hands out distinct clones that carry
			// that name.
			pool.Add(effect);
			Transform a = pool.Get("effect"), b = pool.Get("effect");
			Assert.NotSame(a, b);
			Assert.Equal("effect", a.name);
			a.localPosition = new Vector3(5, 0, 0);
			// Return puts the position back to zero, and the next Get reuses this same transform.
			pool.Return(a);
			Assert.Equal(Vector3.zero, a.localPosition);
			Assert.Same(a, pool.Get("effect"));
			Assert.Null(pool.Get("other"));

			// after Clear a key's template is cloned again, under the name asked for; an unknown name gives nothing
			Transform cells = Go("cells").transform;
			Go("cell", cells);
			DynamicItemPool dyn = new DynamicItemPool();
			dyn.Init(cells);
			dyn.Clear();
			// The lookup resolves "cell[2]" to the "cell" template, so the bracketed suffix does
			// not stop the match.
			Transform cell = dyn.GetItem("cell[2]");
			Assert.Equal("cell[2]", cell.name);
			Assert.Equal(cells, cell.parent);
			Assert.Null(dyn.GetItem("none"));

			// a list made from its parent's children makes items again after Clear, from its hidden first child
			Transform slots = Go("slots").transform;
			Go("slot", slots);
			ObjInstantian inst = new ObjInstantian();
			inst.Init(slots, 0, 0, 1, true);
			inst.Instantiate(2);
			inst.Clear();
			foreach (Transform t in inst.Instantiate(2)) Assert.True(t.gameObject.activeSelf && t.name == "slot" && t.parent == slots);
			// Three children means the hidden template plus two active items, so nothing from
			// before Clear is left.
			Assert.Equal(3, slots.childCount);
			Assert.False(slots.GetChild(0).gameObject.activeSelf);
		}

		/// <summary>A child of a window that has its camera, with a 100x200 collider marking its view.</summary>
		static Transform ViewInWindow(string name, out Transform win)
		{
			win = Go("X_uiwindow").transform;
			UICameraManeger.GetInstance().GetCamera(win, true, 0);
			Transform view = Go(name, win).transform;
			view.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 200, 0);
			return view;
		}

		[Fact]
		public void CameraViewPutsAScrollCameraOverItsRoot()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			Transform root = ViewInWindow("scroll", out Transform win);
			for (int i = 0; i < 3; i++)
			{
				UISprite item = Widget("item" + i, root, 100, 100);
				// The items are centred at -50, -150 and -250 and are 100 high, so the content
				// spans 0 to -300.
				item.transform.localPosition = new Vector3(0, -50 - 100 * i, 0);
				item.gameObject.AddComponent<BoxCollider>();
			}
			CameraView view = new CameraView();
			view.Init(root);
			view.UpdateView();
			TestEnv.Frames(1);
			// the view's top at the content's top: 200 high view over content from 0 down to -300
			Transform cam = view.GetCamera().transform;
			Assert.Equal(root, cam.parent);
			// The view is 200 high with its top at 0, so its centre is at -100.
			Near(-100, cam.localPosition.y);
			// the camera manager moves the scroll root aside; the viewport corners stay where the collider was
			Near(-50, root.Find("top_left").position.x - win.position.x); Near(100, root.Find("top_left").localPosition.y);
			// Init removes the root's collider once the view is set up.
			Assert.Null(root.GetComponent<BoxCollider>());
			Assert.Same(view.cur_dragable_camera_sp, root.Find("item2").GetComponent<UIDragCamera>().draggableCamera);
			new UITransform(root.Find("item1")).addDragCamera(view);
			view.LookAtVertical(root.Find("item2"));
			// LookAtVertical moves the camera until its world y equals item2's.
			Near(root.Find("item2").position.y, cam.position.y);
		}

		[Fact]
		public void ProgressAnimationFillsTheSliderOverFrames()
		{
			TestEnv.Reset();
			UISlider slider = Go("bar").AddComponent<UISlider>();
			ProgressAnimation anim = slider.gameObject.AddComponent<ProgressAnimation>();
			anim.m_slider = slider;
			TestEnv.Frames(1);
			int wraps = 0; bool done = false;
			anim.onProgressAnimationFinish = () => done = true;
			// The change callback counts each time it sees a value of exactly 0; one such wrap is
			// expected before the value ends at 1.
			anim.onProgressAnimationChange = () => { if (slider.value == 0) wraps++; };
			anim.SetSpeed(20);
			anim.AddProgressAnimation(1, 1);
			FramesUntil(() => done);
			Assert.Equal(1, wraps);
			Assert.Equal(1f, slider.value);
		}

		[Fact]
		public void FontAnimationGrowsCyclesTextsAndRestoresTheLabel()
		{
			TestEnv.Reset();
			UILabel label = Go("label").AddComponent<UILabel>();
			label.fontSize = 20; label.width = 80; label.height = 30;
			MyFontAnimation anim = label.gameObject.AddComponent<MyFontAnimation>();
			anim.Init(label, 16, 48, 0.05f, new List<string> { "1", "2" }, 0.05f);
			bool over = false;
			anim.animationOver = () => over = true;
			anim.Play();
			TestEnv.Frames(1);
			// After one frame the size is the animation's upper bound, 48, and the scale below 1
			// offsets the larger font.
			Assert.Equal(48, label.fontSize);
			Assert.True(label.transform.localScale.x < 1);
			FramesUntil(() => over);
			// When the animation ends, the label shows the last text, and its size, width and
			// scale are back to their values from before Play.
			Assert.Equal("2", label.text);
			Assert.Equal(20, label.fontSize);
			Assert.Equal(80, label.width);
			Assert.Equal(Vector3.one, label.transform.localScale);
			// Destroy takes effect at the end of a frame, so one more frame must pass before the
			// component is gone.
			TestEnv.Frames(1);
			Assert.Null(label.GetComponent<MyFontAnimation>());
		}

		[Fact]
		public void WeakLoadControllerHidesItsButtonUntilItMoves()
		{
			TestEnv.Reset();
			GameObject button = Go("buy[1]");
			button.AddComponent<UIButton>();
			button.transform.position = new Vector3(10, 20, 0);
			WeakLoadController weak = Go("loading").AddComponent<WeakLoadController>();
			weak.button = button.transform;
			// Assigning the button hides it at once.
			Assert.False(button.activeSelf);
			// shown again where it was, the button is taken over and hidden again
			button.SetActive(true);
			TestEnv.Frames(1);
			Assert.False(button.activeSelf);
			// The controller moves to the button's position.
			Assert.Equal(new Vector3(10, 20, 0), weak.transform.position);
			// shown elsewhere, the controller goes and gives the button back
			button.transform.position = new Vector3(50, 20, 0);
			button.SetActive(true);
			TestEnv.Frames(2);
			// Unity overloads == so that a destroyed component compares equal to null.
			Assert.True(weak == null);
			Assert.True(button.activeSelf);
		}

		[Fact]
		public void IconLoadsByNameAndFitsItsLimitBox()
		{
			TestEnv.Reset();
			TestEnv.StartGame();
			LYIcon icon = Go("icon").AddComponent<LYIcon>();
			icon.SetLoadMergeSize(true, 100, 60);
			icon.SetIconName("1000-1", false);
			// The texture is assigned synchronously, so its name can be checked before any frame
			// runs.
			Assert.Equal("1000-1", icon.GetComponent<UITexture>().mainTexture.name);
			TestEnv.Frames(2);
			// the (blank, 2x2) texture is scaled by the smaller ratio to fit the 100x60 box
			Assert.Equal(60, icon.GetComponent<UITexture>().width);
			// The ratios are 100/2 = 50 and 60/2 = 30; the smaller one, 30, gives 2 * 30 = 60 for
			// both sides.
			Assert.Equal(60, icon.GetComponent<UITexture>().height);
			// with only a width limit the width ratio alone scales it
			icon.SetLoadMergeSize(true, 100);
			icon.SetIconName("1000-1", false);
			TestEnv.Frames(2);
			// With only the width limit, 100/2 = 50 scales the 2x2 texture to 100x100.
			Assert.Equal(100, icon.GetComponent<UITexture>().width);
			Assert.Equal(100, icon.GetComponent<UITexture>().height);
		}

		[Fact]
		public void ViewportFitsItsCameraToTheAreaBetweenItsCorners()
		{
			TestEnv.Reset();
			Camera ui = Go("ui_camera").AddComponent<Camera>();
			// A half height equal to half the screen makes one world unit one pixel.
			ui.orthographic = true; ui.orthographicSize = Screen.height / 2f;
			LYViewport port = Go("scroll_camera").AddComponent<LYViewport>();
			Camera cam = port.gameObject.AddComponent<Camera>();
			port.sourceCamera = ui;
			port.topLeft = Go("tl").transform; port.bottomRight = Go("br").transform;
			port.topLeft.position = new Vector3(-100, 200, 0); port.bottomRight.position = new Vector3(300, -100, 0);
			port.Init();
			// LateUpdate is called directly, so no frame has to pass.
			port.LateUpdate();
			float w = Screen.width, h = Screen.height;
			// The left edge at -100 from the centre is pixel w/2 - 100, and the bottom at -100 is
			// h/2 - 100; both are divided by the screen size.
			Near((w / 2 - 100) / w, cam.rect.x); Near((h / 2 - 100) / h, cam.rect.y);
			// The width is 300 - (-100) = 400 and the height is 200 - (-100) = 300, in pixels over
			// the screen size.
			Near(400 / w, cam.rect.width); Near(300 / h, cam.rect.height);
			Near(300 / h, cam.orthographicSize);
		}
	}
}
