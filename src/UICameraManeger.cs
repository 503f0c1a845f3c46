/*
 * Gives each UI window its own pooled camera with a separate layer and depth, and gives ScrollView
 * cameras under a window spare depths inside that window's block. GetCamera either registers a
 * window, where ReAllocationLayerDepth picks depth and layer and then SetCamera takes a camera
 * from the pool, or walks up from a non-window transform to its window, reserves a free slot in
 * that window's depth list and shifts the transform along x. ReturnWindowCamera undoes this: it
 * pools the camera, frees the window's scroll slots and marks its layer reusable. Init must run
 * first, since it creates the dictionaries and the pool that every other method reads.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICameraManeger
{
	//Window摄像机设计原则
	//1.窗口之间每个窗口对应一个摄像机，每个摄像机的正交（OrthographicSize）大小均为1
	//2.有depth限制的窗口，摄像机位置独立排布，depth独立分配
	//3.没有depth限制,窗口摄像机深度设计：窗口预设深度（10）,后续窗口深度根据之前窗口深度依次递增10
	//4.窗口与窗口之间的摄像机都采用层隔离来处理事件合理性，依次从17开始分配
	//5.Window中ScrollView相应的Camera也需处理，其layer与depth需与Window保持一致


	public static string m_camera_prefab_name = "prefab/ui/UICamera";
	/// <summary>
	/// Layers are handed out from 17 upward; GetLayer allows at most 32 - 17 = 15 of them, so 17
	/// through 31.
	/// </summary>
	public static int CAMERA_BEGIN_LAYER = 17;
	public static int CAMERA_END_LAYER = 32;

	/// <summary>
	/// Depth of the root camera from Init, below the first window depth of 20.
	/// </summary>
	public static int UI_CAMERA_DEPTH = 10;
	public static int CAMERA_BEGIN_DEPTH = 20;
	/// <summary>
	/// Gap between dynamic window depths and also the size of each window's slot list: slot 0 is
	/// the window, slots 1 to 9 are for its scroll cameras.
	/// </summary>
	public static int WINDOW_DEPTH = 10;

	/// <summary>
	/// Returned cameras are moved to this layer before going back to the pool.
	/// </summary>
	public static int UI_TEMP_LAYER = 16;

	private static UICameraManeger s_instance;

	/// <summary>
	/// Gap added beyond the largest x among other registered scroll transforms, so each one sits
	/// apart along x.
	/// </summary>
	private readonly float X_OFFSET = 1500.0f;


	private ObjInstantian m_ui_camera_pool;
	private Dictionary<Transform, CameraQueueObj> m_used_camera_dic;
	/// <summary>
	/// Layer to in-use flag; entries are never removed, only set back to false by ReuseLayer.
	/// </summary>
	private Dictionary<int, bool> m_layer_status_dic;
	//游戏创建时的根结点摄像机
	private Camera m_first_uicamera;
	//窗口之下ScrollView摄像机队列
	private Dictionary<Transform, ScrollInfo> m_scroll_camera_dic;

	/// <summary>
	/// Created lazily on the first call; Init is not called here and must be called separately.
	/// </summary>
	public static UICameraManeger GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = new UICameraManeger();
		}
		return s_instance;
	}

	/// <summary>
	/// Calling Init again replaces the dictionaries, so every camera registered before is
	/// forgotten.
	/// </summary>
	public void Init(Transform root)
	{
		m_layer_status_dic = new Dictionary<int, bool>();
		m_used_camera_dic = new Dictionary<Transform, CameraQueueObj>();
		m_scroll_camera_dic = new Dictionary<Transform, ScrollInfo>();
		GameObject camera_prefab = ResourceManager.Load(m_camera_prefab_name, null) as GameObject;
		m_ui_camera_pool = new ObjInstantian();
		m_ui_camera_pool.Init(root, camera_prefab, 0, 0, 1);

		// The first pooled item becomes the root camera and is never returned to the pool.
		Transform t = m_ui_camera_pool.AddItem();
		t.name = "UICamera_Real";

		UICamera ui_c = t.GetComponent<UICamera>();
		ui_c.cachedCamera.depth = UI_CAMERA_DEPTH;
		ui_c.cachedCamera.orthographicSize = 1;
		// Zero culling and event masks mean the root camera draws nothing and takes no input.
		ui_c.cachedCamera.cullingMask = 0;
		ui_c.cachedCamera.eventMask = 0;
		ui_c.eventReceiverMask = 0;
		m_first_uicamera = ui_c.cachedCamera;


	}

	/// <summary>
	/// Returns an object with only m_use_tran set when the window or a free slot is missing. For a
	/// window it returns the stored object, so later calls ignore depth. For a scroll transform it
	/// returns a new object holding a copy of the stored layer and depth, not kept in
	/// m_used_camera_dic.
	/// </summary>
	public CameraQueueObj GetCamera(Transform trans
	                                , bool is_window_camera = false, int depth = 0)
	{
		CameraQueueObj camera_obj = new CameraQueueObj();
		camera_obj.m_use_tran = trans;
		if (is_window_camera)
		{
			if (!m_used_camera_dic.ContainsKey(trans))
			{
				camera_obj.m_uiwindow = trans;
				camera_obj.m_camera_depth = 0;
				camera_obj.m_depth_use_list = new BetterList<bool>();
				for (int i = 0; i < WINDOW_DEPTH; ++i)
				{
					// Slot 0 is marked taken because the window camera itself uses the base depth.
					camera_obj.m_depth_use_list.Add((0 == i ? true : false));
				}
				m_used_camera_dic.Add(trans, camera_obj);
				// Only a newly registered window takes a layer and a pooled camera; a window already
				// registered keeps its own. It must run before SetCamera, which reads the depth and
				// layer set here.
				ReAllocationLayerDepth(trans, depth);
				SetCamera(trans);
			}
			camera_obj = m_used_camera_dic[trans];

		}
		else
		{
			// Non-window path: the transform must sit under a window that is already registered.
			Transform window_trans = GetWindowsTrans(trans);
			if (window_trans == null)
			{
				Debug.LogError("ERROR: find window not exist!");
				return camera_obj;
			}
			if (!m_used_camera_dic.ContainsKey(window_trans))
			{
				Debug.LogError("ERROR: not window camera queue!");
				return camera_obj;
			}

			if (!m_scroll_camera_dic.ContainsKey(trans))
			{
				CameraQueueObj parent_camera_obj = m_used_camera_dic[window_trans];
				int scroll_depth = parent_camera_obj.m_camera_depth + 1;
				int layer = parent_camera_obj.m_layer;
				{
					bool find = false;
					int index;
					// Example: window depth 30 with slots 1 and 2 taken gives index 3 and scroll
					// depth 33; if all nine slots are taken, the call fails.
					for (index = 1; index < WINDOW_DEPTH; ++index)
					{
						scroll_depth = parent_camera_obj.m_camera_depth + index;
						//找第一个空出深度
						if (false == parent_camera_obj.m_depth_use_list[index])
						{
							find = true;
							parent_camera_obj.m_depth_use_list[index] = true;
							break;
						}
					}
					if (find == false)
					{
						Debug.LogError("ERROR: Scroll view camera use over!");
						return camera_obj;
					}
				}

				ScrollInfo scr = new ScrollInfo();
				scr.m_trans = trans;
				scr.m_depth = scroll_depth;
				scr.m_layer = layer;
				// The original x is kept so ResetPos and ReturnSpecialCamera can move the
				// transform back.
				scr.m_parent_x_offset = trans.localPosition.x;

				ReCalScrollCameraPos(trans, scr);
				m_scroll_camera_dic.Add(trans, scr);
				camera_obj.m_layer = layer;
				camera_obj.m_camera_depth = scroll_depth;
			}
			else
			{
				// A transform already registered gets its stored depth and layer again and takes
				// no new slot.
				camera_obj.m_camera_depth = m_scroll_camera_dic[trans].m_depth;
				camera_obj.m_layer = m_scroll_camera_dic[trans].m_layer;
			}
		}

		if (is_window_camera)
		{
			//重置原始摄像机深度排序，主要是针对摄像机队列中摄像机窗口间随机的问题
			UICamera.ReSortCamera();
		}


		return camera_obj;
	}

	/// <summary>
	/// Walks up the parents until a name contains WINDOW_END; if no ancestor matches, the loop ends
	/// on null and null is returned.
	/// </summary>
	private Transform GetWindowsTrans(Transform trans)
	{
		while (trans)
		{
			if (trans.name.Contains(WindowManager.WINDOW_END))
			{
				break;
			}
			trans = trans.parent;
		}
		return trans;
	}

	/// <summary>
	/// New x is original x plus the largest x of the other registered entries plus 1500. Example:
	/// original 100, others at 1600 and 3200 gives 4800. max starts at 0, so negative positions
	/// never lower it.
	/// </summary>
	private void ReCalScrollCameraPos(Transform trans, ScrollInfo si)
	{
		float max = 0.0f;
		foreach (var c in m_scroll_camera_dic)
		{
			if (c.Key == null || trans == c.Key)
			{
				continue;
			}
			float x = c.Key.localPosition.x;
			if (x > max)
			{
				max = x;
			}
		}

		Vector3 p = trans.localPosition;
		p.x = si.m_parent_x_offset + max + X_OFFSET;
		trans.localPosition = p;
	}

	/// <summary>
	/// 重新分配层与深度
	/// 若是窗口应该有特定的深度
	/// </summary>
	private void ReAllocationLayerDepth(Transform trans, int depth)
	{
		CameraQueueObj ccq = m_used_camera_dic[trans];
		int camera_depth = -1;
		// Depth 0 means a dynamic depth: the largest depth among other non-static windows plus 10,
		// or 20 if there are none. Example: windows at 20 and 30 give 40.
		if (depth == 0)
		{
			//找到已经创建的摄像机实例中最大的depth

			foreach (var c in m_used_camera_dic)
			{
				if (c.Value.m_is_static_depth || c.Key == trans)
				{
					continue;
				}
				int cur = c.Value.m_camera_depth;
				if (cur > camera_depth)
				{
					camera_depth = cur;
				}
			}
			camera_depth = (camera_depth != -1 ? camera_depth + WINDOW_DEPTH : CAMERA_BEGIN_DEPTH);
		}
		else
		{
			// Static windows are skipped when later dynamic depths are worked out.
			ccq.m_is_static_depth = true;
			camera_depth = depth;
		}
		ccq.m_camera_depth = camera_depth;
		ccq.m_layer = GetLayer();
	}

	private void SetCamera(Transform trans)
	{
		CameraQueueObj ccq = m_used_camera_dic[trans];
		ccq.m_camera = m_ui_camera_pool.AddItem();
		// The camera is named after its layer, so after a layer is freed and reused, two cameras
		// in the pool may share a name.
		ccq.m_camera.name = "UICamera_" + ccq.m_layer;
		Camera camera = ccq.m_camera.GetComponent<Camera>();
		camera.enabled = true;
		camera.depth = ccq.m_camera_depth;
		camera.orthographicSize = 1;
		UiUtil.SetUICameraLayer(ccq.m_camera.gameObject, ccq.m_layer);
	}

	private int GetLayer()
	{
		int free_layer = -1;
		// Takes the last free layer met in dictionary order; if none is free, the next consecutive
		// layer is added; -1 means all 15 are in use.
		foreach (var t in m_layer_status_dic)
		{
			if (!t.Value)
			{
				free_layer = t.Key;
			}
		}
		if (free_layer != -1)
		{
			m_layer_status_dic[free_layer] = true;
		}
		else if (m_layer_status_dic.Count < CAMERA_END_LAYER - CAMERA_BEGIN_LAYER)
		{
			free_layer = CAMERA_BEGIN_LAYER + m_layer_status_dic.Count;
			m_layer_status_dic.Add(free_layer, true);
		}
		else
		{
			Debuger.LogError("no free layer.");
		}
		return free_layer;
	}

	private void ReuseLayer(int layer)
	{
		// Layers that were never handed out, such as -1, are ignored.
		if (m_layer_status_dic.ContainsKey(layer))
		{
			m_layer_status_dic[layer] = false;
		}
	}


	//返还窗口摄像机
	public bool ReturnWindowCamera(Transform trans, bool consider_active = true)
	{
		// With nothing registered this reports success without doing anything.
		if (m_used_camera_dic.Count == 0)
		{
			return true;
		}
		if (m_used_camera_dic.ContainsKey(trans))
		{
			CameraQueueObj camera_obj = m_used_camera_dic[trans];
			if (camera_obj.m_camera != null)
			{
				camera_obj.m_camera.GetComponent<Camera>().enabled = false;

				UiUtil.SetUICameraLayer(camera_obj.m_camera.gameObject, UI_TEMP_LAYER);
				m_ui_camera_pool.ReturnItem(camera_obj.m_camera, true);

				// Scroll slots are freed before the window is removed, because
				// ReturnWindowScrollCamera looks the window up in m_used_camera_dic.
				ReturnWindowScrollCamera(trans, consider_active);
				m_used_camera_dic.Remove(trans);

				ReuseLayer(camera_obj.m_layer);

				return true;
			}
		}
		// False when the transform is not registered or has no camera.
		return false;
	}


	/// <summary>
	/// 返回窗口之下ScrollView摄像机
	/// </summary>
	/// <param name="window_trans">窗口节点</param>
	/// <param name="consider_active">是否考虑激活状态</param>
	public void ReturnWindowScrollCamera(Transform window_trans, bool consider_active = true)
	{
		if (!m_used_camera_dic.ContainsKey(window_trans))
		{
			Debug.LogError("ERROR: window has not exist! + " + window_trans.name);
			return ;
		}

		List<Transform> remove_list = new List<Transform>();


		CameraQueueObj camera_obj = m_used_camera_dic[window_trans];

		// Scroll entries are matched by a depth gap of 1 to 9 from the window, not by parentage.
		// Example: window 30 and scroll 33 frees slot 3. Entries are gathered first because
		// removing from a dictionary while enumerating it throws.
		foreach (var sv_camera_obj in m_scroll_camera_dic)
		{
			if (sv_camera_obj.Key == null)
			{
				continue;
			}
			int gap = sv_camera_obj.Value.m_depth - camera_obj.m_camera_depth;
			if (gap < WINDOW_DEPTH
			    && gap > 0)
			{
				//是否激活着（主要用于窗口关闭时）
				if (consider_active && sv_camera_obj.Key.gameObject.activeSelf)
				{
					continue;
				}
				if (!remove_list.Contains(sv_camera_obj.Key))
				{
					remove_list.Add(sv_camera_obj.Key);
				}
			}
		}

		foreach (var scroll_trans in remove_list)
		{
			ScrollInfo si = m_scroll_camera_dic[scroll_trans];
			m_scroll_camera_dic.Remove(scroll_trans);
			ResetPos(scroll_trans, si);
			camera_obj.m_depth_use_list[si.m_depth - camera_obj.m_camera_depth] = false;//回收深度
		}
	}

	private void ResetPos(Transform temp, ScrollInfo sc)
	{
		Vector3 p = temp.localPosition;
		p.x = sc.m_parent_x_offset;
		temp.localPosition = p;
	}

	//外部接口，还原摄像机
	public void ReturnWindowCamera(CameraQueueObj camera_obj, bool consider_active = true)
	{
		// m_uiwindow is set only on the window path of GetCamera, so an object from the scroll
		// path does nothing here.
		if (camera_obj.m_uiwindow 
		    && m_used_camera_dic.ContainsKey(camera_obj.m_uiwindow))
		{
			ReturnWindowCamera(camera_obj.m_uiwindow, consider_active);
		}
	}

	public void ReturnCamera(CameraQueueObj camera_obj, bool consider_active = true)
	{
		ReturnWindowCamera(camera_obj, consider_active);
	}

	//根camera，不会过期失效
	public Camera GetUICamera()
	{
		return m_first_uicamera;
	}

	public Camera GetUICameraByWindow(string name)
	{
		// Matches on the registered transform's name; if two windows share a name, the first one
		// in dictionary order wins.
		foreach (var t in m_used_camera_dic)
		{
			if (t.Value.m_use_tran.name == name)
			{
				return t.Value.m_camera.GetComponent<Camera>();
			}
		}
		return null;
	}

	public Camera GetUICameraByTrans(Transform trans)
	{
		if (trans == null)
		{
			return null;
		}
		Transform window_trans = GetWindowsTrans(trans);
		if (window_trans == null)
		{
			return null;
		}
		foreach (var t in m_used_camera_dic)
		{
			if (t.Value.m_use_tran.name == window_trans.name)
			{
				return t.Value.m_camera.GetComponent<Camera>();
			}
		}
		return null;
	}


	//设置Root层级与深度
	public static void SetUILayerDepth(Transform root, GameObject cur_camera
	                                   , CameraQueueObj m_last_queue_obj)
	{
		// Puts the whole root subtree and the camera on the object's layer, then sets the depth
		// before the camera order is re-sorted.
		Util.SetLayer(root.gameObject, m_last_queue_obj.m_layer);
		UiUtil.SetUICameraLayer(cur_camera, m_last_queue_obj.m_layer);
		cur_camera.GetComponent<Camera>().depth = m_last_queue_obj.m_camera_depth;
		UICamera.ReSortCamera();
	}

	//针对一些自定义窗口不是MainUI管理的中间窗口,对其作特殊处理（如选人界面）
	//这样可以得到一层对应一个摄像机，该层下所有的子节点都在该摄像机下绘制
	public CameraQueueObj HandleSpeicialCamera(Transform camera_trans, ScrollInfo sc)
	{
		return HandleSpeicialCamera(camera_trans, new List<ScrollInfo>() { sc });
	}

	public CameraQueueObj HandleSpeicialCamera(Transform camera_trans, List<ScrollInfo> scr_list)
	{
		// camera_trans takes the scroll path, so it must lie under a registered window to get a
		// real layer and depth.
		CameraQueueObj scroll_camera = UICameraManeger.GetInstance().GetCamera(camera_trans, false, 0);
		SetSpeicalCamera(scroll_camera, scr_list);
		return scroll_camera;
	}

	private void SetSpeicalCamera(CameraQueueObj scroll_camera, List<ScrollInfo> scr_list)
	{
		Transform t = scroll_camera.m_use_tran;
		if (t == null)
		{
			Debug.LogError("No such speical scroll camera");
			return;
		}
		UiUtil.SetUICameraLayer(t.gameObject, scroll_camera.m_layer);
		t.GetComponent<Camera>().depth = scroll_camera.m_camera_depth;
		Vector3 par = t.localPosition;
		// Each listed transform is placed at the camera's x plus its stored offset and moved to
		// the camera's layer, so that camera draws it.
		foreach (var scr in scr_list)
		{
			Vector3 p = scr.m_trans.localPosition;
			p.x = par.x + scr.m_parent_x_offset;
			scr.m_trans.localPosition = p;
			Util.SetLayer(scr.m_trans.gameObject, scroll_camera.m_layer);
		}
	}

	public void ReturnSpecialCamera(CameraQueueObj scroll_camera, ScrollInfo sc)
	{
		ReturnSpecialCamera(scroll_camera, new List<ScrollInfo>() { sc });
	}

	public void ReturnSpecialCamera(CameraQueueObj scroll_camera, List<ScrollInfo> scr_list)
	{
		Transform t = scroll_camera.m_use_tran;
		if (t == null)
		{
			Debug.LogError("No such speical scroll camera");
			return;
		}

		// Only the x positions are restored; the depth slot and the scroll entry taken by
		// HandleSpeicialCamera stay in place.
		foreach (var scr in scr_list)
		{
			Vector3 p = scr.m_trans.localPosition;
			p.x = scr.m_parent_x_offset;
			scr.m_trans.localPosition = p;
		}
	}
}
