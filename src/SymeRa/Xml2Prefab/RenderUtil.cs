/*
 * Builds a tree of RenderContainer nodes from a UI transform hierarchy and lays out its NGUI
 * widgets: children flow left to right and wrap, anchored children align to their parent, and
 * auto-sized containers shrink to fit their content. GenerateRenderTree builds the tree once, and
 * UpdateUI then walks it through UpdateContainerUI. That walk lays out children before their
 * parent, so a parent's size is computed from children that are already placed. The m_is_dirty
 * flags on each RenderContainer are shared state: SetRenderTreeDirty raises them, and
 * ReplaceContainer clears each node's flag after laying it out. For header/body/footer windows,
 * UpdateUI also stretches the body between head and foot and sets the viewports of any
 * LYScrollView inside them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace SymeRa.Xml2Prefab
{
	public class RenderUtil
	{
		/// <summary>
		/// Picks the tree root in one of three ways. If the given transform has a RenderContainer,
		/// the tree is built from it. Otherwise the first RenderContainer found among its
		/// descendants, inactive ones included, decides: a name ending in "pop_page" is built like
		/// a normal root, and a name ending in "_page" becomes a window whose head, body and foot
		/// children are found by name.
		/// </summary>
		public static RenderTree GenerateRenderTree(Transform root_tran)
		{
			RenderTree root_tree = null;
			if (root_tran.GetComponent<RenderContainer>() != null)
			{
				root_tree = InnerGenerateRenderTree(root_tree, root_tran);
			}
			else
			{
				RenderContainer child_rc = root_tran.GetComponentInChildren<RenderContainer>(true);
				// "pop_page" is tested first because such names also end in "_page" and would
				// otherwise take the window branch.
				if (child_rc != null && child_rc.name.EndsWith("pop_page"))
				{
					root_tree = InnerGenerateRenderTree(root_tree, child_rc.transform);
				}
				else if (child_rc != null && child_rc.name.EndsWith("_page"))
				{
					// The window node gets exactly three children in head, body, foot order, which
					// is the shape UpdateUI checks for. The head, body and foot transforms each
					// need a RenderContainer of their own, since InnerGenerateRenderTree reads
					// that component's flags.
					root_tree = new RenderTree();
					root_tree.m_node = child_rc;
					Transform head_tran = root_tree.m_node.transform.Find("head");
					Transform body_tran = root_tree.m_node.transform.Find("body");
					Transform foot_tran = root_tree.m_node.transform.Find("foot");
					if (head_tran != null && body_tran != null && foot_tran != null)
					{
						root_tree.m_child_list.Add(InnerGenerateRenderTree (root_tree, head_tran));
						root_tree.m_child_list.Add(InnerGenerateRenderTree (root_tree, body_tran));
						root_tree.m_child_list.Add(InnerGenerateRenderTree (root_tree, foot_tran));
					}
					else
					{
						Debug.LogError("[Error]: Check Your UI Window!");
					}
				}
				else
				{
					Debug.LogError("[Error]: Check Your Trans RenderContainer!");
				}
			}
			// Stays null when no branch above built a tree, and an error has been logged in that
			// case.
			return root_tree;
		}

		/// <summary>
		/// Depth-first and recursive, with children kept in sibling order and each linked back to
		/// its parent. Only direct children that carry a RenderContainer become nodes. A child
		/// without one is skipped together with its whole subtree, even if deeper transforms have
		/// containers.
		/// </summary>
		private static RenderTree InnerGenerateRenderTree(RenderTree parent_tree, Transform tran)
		{
			RenderTree render_tree = new RenderTree();
			render_tree.m_node = tran.GetComponent<RenderContainer>();
			render_tree.m_parent = parent_tree;
			// A node flagged m_is_child_ignore becomes a leaf, so layout never touches anything
			// beneath it.
			if (!render_tree.m_node.m_is_child_ignore)
			{
				for (int i = 0, icount = tran.childCount; i< icount; i++)
				{
					Transform child_tran = tran.GetChild(i);
					RenderContainer child_rc = child_tran.GetComponent<RenderContainer>();
					if (child_rc == null)
						continue;
					RenderTree child_tree = InnerGenerateRenderTree(render_tree, child_tran);
					render_tree.m_child_list.Add(child_tree);
				}
			}

			return render_tree;
		}

		/// <summary>
		/// Lays out the whole tree, then refreshes scroll view viewports. dyn_dis turns on the
		/// spacing lookup between sibling blocks in UpdateContainerUI.
		/// </summary>
		public static void UpdateUI(RenderTree tree, bool dyn_dis = false)
		{
			bool simple_win = false;
			// A window is recognised only by exactly three children whose ids are "head", "body"
			// and "foot", in that order.
			if (tree.m_child_list.Count == 3
			    && tree.m_child_list[0].m_node.m_id == "head"
			    && tree.m_child_list[1].m_node.m_id == "body"
			    && tree.m_child_list[2].m_node.m_id == "foot")
			{
				simple_win = true;
			}

			if (simple_win)
			{
				UpdateContainerUI(tree, dyn_dis);
				RenderTree head_tree = tree.m_child_list[0];
				RenderTree body_tree = tree.m_child_list[1];
				RenderTree foot_tree = tree.m_child_list[2];

				// The body gets whatever height the window leaves over. For example, a window 600
				// high with a 100-high head and an 80-high foot gives a body 420 high, keeping the
				// window's width.
				Vector2 body_size = new Vector2(tree.m_node.m_size.x, tree.m_node.m_size.y-head_tree.m_node.m_size.y-foot_tree.m_node.m_size.y);
				CalculateContainerSize(tree.m_child_list[1], body_size);
				Vector3 localpos = tree.m_child_list[1].m_node.transform.localPosition;
				// Puts the body's top edge directly under the head. With the numbers above, y =
				// (600 - 420) / 2 - 100 = -10: the window top is at 300, the head spans 300 to
				// 200, and the body spans 200 to -220.
				localpos.y = (tree.m_node.m_size.y - body_tree.m_node.m_size.y)/2 - head_tree.m_node.m_size.y;
				body_tree.m_node.transform.localPosition = localpos;

				// Every BodyExtend container anywhere under the body is stretched to the new body
				// size plus its own borders.
				List<Transform> trans_list = GetTransformListWithBodyExt(body_tree.m_node.transform);
				for (int i = 0, icount = trans_list.Count;i<icount;i++)
				{
					Transform trans = trans_list[i];
					RenderContainer child_rc = trans.GetComponent<RenderContainer>();
					Vector4 borders = child_rc.m_border;
					child_rc.m_size.x = body_size.x+borders.x+borders.y;
					child_rc.m_size.y = body_size.y+borders.w+borders.z;
					trans.position = body_tree.m_node.transform.position;
					// The shift keeps the extra border above and below the body. For example, with
					// borders z = 10 and w = 4, the height grows by 14 and the centre moves up 3,
					// so the top edge sits 10 above the body's top and the bottom edge sits 4
					// below its bottom.
					trans.localPosition = trans.localPosition + new Vector3(0, (borders.z - borders.w)/2, 0);
					UIBasicSprite uibs = trans.GetComponent<UIBasicSprite>();
					if (uibs != null)
					{
						// The sizes are truncated here with an int cast, whereas the other widget
						// sizes in this class are rounded.
						uibs.width = (int)child_rc.m_size.x;
						uibs.height = (int)child_rc.m_size.y;
					}
				}
				//set body view
				LYScrollView body_slv = tree.m_child_list[1].m_node.transform.GetComponentInChildren<LYScrollView>();
				if (body_slv != null)
				{
					// The viewport corners are the body rectangle's top-left and bottom-right in
					// the window's local space, converted to world space through the window's
					// transform.
					Vector3 upper = new Vector3(localpos.x - body_tree.m_node.m_size.x/2, localpos.y + body_tree.m_node.m_size.y/2, 0);
					Vector3 lower = new Vector3(localpos.x + body_tree.m_node.m_size.x/2, localpos.y - body_tree.m_node.m_size.y/2, 0);
					upper = tree.m_node.transform.TransformPoint(upper);
					lower = tree.m_node.transform.TransformPoint(lower);
					body_slv.UpdateViewPort(upper, lower);
				}
				//set head view
				LYScrollView head_slv = tree.m_child_list[0].m_node.transform.GetComponentInChildren<LYScrollView>();
				if (head_slv != null)
				{
					// The head and foot viewports are sized from the RenderContainer on the scroll
					// view's objects panel, centred on the scroll view's local position.
					Transform objects_panel_trans = head_slv.m_objects_panel_trans;
					Vector2 head_panel_size = objects_panel_trans.GetComponent<RenderContainer>().m_size;
					Vector3 upper = new Vector3(head_slv.transform.localPosition.x - head_panel_size.x/2, head_slv.transform.localPosition.y + head_panel_size.y/2, 0);
					Vector3 lower = new Vector3(head_slv.transform.localPosition.x + head_panel_size.x/2, head_slv.transform.localPosition.y - head_panel_size.y/2, 0);
					upper = head_slv.transform.TransformPoint(upper);
					lower = head_slv.transform.TransformPoint(lower);
					head_slv.UpdateViewPort(upper, lower);
				}
				//set foot view
				LYScrollView foot_slv = tree.m_child_list[2].m_node.transform.GetComponentInChildren<LYScrollView>();
				if (foot_slv != null)
				{
					Transform objects_panel_trans = foot_slv.m_objects_panel_trans;
					Vector2 foot_panel_size = objects_panel_trans.GetComponent<RenderContainer>().m_size;
					Vector3 upper = new Vector3(foot_slv.transform.localPosition.x - foot_panel_size.x/2, foot_slv.transform.localPosition.y + foot_panel_size.y/2, 0);
					Vector3 lower = new Vector3(foot_slv.transform.localPosition.x + foot_panel_size.x/2, foot_slv.transform.localPosition.y - foot_panel_size.y/2, 0);
					upper = foot_slv.transform.TransformPoint(upper);
					lower = foot_slv.transform.TransformPoint(lower);
					foot_slv.UpdateViewPort(upper, lower);
				}
				// The body's size changed after the first pass, so its whole subtree is marked
				// dirty and laid out again, letting its content reflow to the new size.
				SetRenderTreeDirty(body_tree);
				UpdateContainerUI(body_tree, dyn_dis);
			}
			else
			{
				// Any other tree gets a single layout pass, and only the first LYScrollView found
				// under its root has its viewport set.
				UpdateContainerUI(tree, dyn_dis);

				LYScrollView cur_slv = tree.m_node.transform.GetComponentInChildren<LYScrollView>();
				if (cur_slv != null)
				{
					Transform objects_panel_trans = cur_slv.m_objects_panel_trans;
					Vector2 panel_size = objects_panel_trans.GetComponent<RenderContainer>().m_size;
					Vector3 upper = new Vector3(cur_slv.transform.localPosition.x - panel_size.x/2, cur_slv.transform.localPosition.y + panel_size.y/2, 0);
					Vector3 lower = new Vector3(cur_slv.transform.localPosition.x + panel_size.x/2, cur_slv.transform.localPosition.y - panel_size.y/2, 0);
					upper = cur_slv.transform.TransformPoint(upper);
					lower = cur_slv.transform.TransformPoint(lower);
					cur_slv.UpdateViewPort(upper, lower);
				}
			}

		}

		/// <summary>
		/// Post-order pass that returns whether this node's layout or size changed, so the caller
		/// knows to relayout itself. Inactive children are never laid out.
		/// </summary>
		private static bool UpdateContainerUI(RenderTree tree, bool dyn_dis)
		{
			bool child_dirty = false;
			bool ranges_dirty = false;

			string last_id = string.Empty;
			for (int i = 0, icount = tree.m_child_list.Count;i< icount;i++)
			{
				RenderTree child_tree = tree.m_child_list[i];
				if (child_tree.m_node.gameObject.activeInHierarchy)
				{
					bool is_dirty = UpdateContainerUI(child_tree, dyn_dis);
					if (is_dirty)
					{
						child_dirty = true;
					}

					if (dyn_dis)
					{
						float spacing = 0f;
						// The spacing depends on the id of the previous active sibling, which is
						// empty for the first one. When a spacing is found it replaces the child's
						// vertical margin and forces the parent to resize.
						if (LYUI.GetBlockSpacingInfo(last_id, child_tree.m_node.m_id, ref spacing))
						{
							child_tree.m_node.m_margin = new Vector2(child_tree.m_node.m_margin.x, spacing);
							ranges_dirty = true;
						}
					}

					// Only active children update last_id, so inactive siblings are skipped when
					// pairing neighbours for spacing.
					last_id = child_tree.m_node.m_id;
				}
				else if (child_tree.m_node.m_is_dirty)
				{
					// A dirty child that has since become inactive still counts as a change,
					// because the parent's layout must close the gap it leaves. Its flags and
					// those of all its descendants are cleared so it does not trigger again.
					child_dirty = true;
					child_tree.m_node.m_is_dirty = false;
					RenderContainer[] child_rcs = child_tree.m_node.transform.GetComponentsInChildren<RenderContainer>(true);
					foreach (RenderContainer child_rc in child_rcs)
					{
						child_rc.m_is_dirty = false;
					}
				}
			}
			// Auto-width and auto-height containers are laid out on every call, even when nothing
			// is dirty.
			if (tree.m_node.m_is_dirty || child_dirty || ranges_dirty || tree.m_node.m_auto_width || tree.m_node.m_auto_height)
			{
				// The node counts as dirty if either it or any child is dirty.
				return ReplaceContainer(tree, tree.m_node.m_is_dirty ? true : child_dirty, ranges_dirty);
			}
			return false;
		}

		/// <summary>
		/// Marks every node in the subtree dirty, children before their parent.
		/// </summary>
		public static void SetRenderTreeDirty(RenderTree tree)
		{
			for (int i = 0, icount = tree.m_child_list.Count;i< icount;i++)
			{
				SetRenderTreeDirty(tree.m_child_list[i]);
			}
			tree.m_node.m_is_dirty = true;
		}

		/// <summary>
		/// Lays out one node whose children are already done. A node with children is rearranged
		/// only when is_dirty is true. A leaf is resized from its widget bounds when needed. The
		/// method returns true when the node was dirty or its size changed, and it always clears
		/// the node's dirty flag.
		/// </summary>
		private static bool ReplaceContainer(RenderTree tree, bool is_dirty, bool need_resize)
		{
			Vector2 old_size = tree.m_node.m_size;

			if (tree.m_child_list.Count > 0)
			{
				if (is_dirty)
				{
					// The first child's layout type decides the whole mode: Extend makes that
					// first child a frame around the last child.
					bool is_extend = tree.m_child_list[0].m_node.m_layout_type == LayoutType.Extend;
					if (is_extend)
					{
						ReplaceContainerWithExtend(tree);
					}
					else
					{
						// Order matters here. The Auto children flow first and size the container
						// from themselves alone. The Aim children are then aligned against that
						// size, and the final size is taken over all active children.
						ReplaceContainerWithAuto(tree);
						if (need_resize || tree.m_node.m_is_size_ingore_margin || tree.m_node.m_auto_width || tree.m_node.m_auto_height)
						{
							CalculateContainerSize(tree, true);
						}
						ReplaceContainerWithAim(tree);
						if (need_resize || tree.m_node.m_is_size_ingore_margin || tree.m_node.m_auto_width || tree.m_node.m_auto_height)
						{
							CalculateContainerSize(tree, false);
						}
					}
				}
			}
			else if ((is_dirty && (need_resize || tree.m_node.m_is_size_ingore_margin)) || (tree.m_node.m_auto_width || tree.m_node.m_auto_height))
			{
				CalculateContainerSize(tree);
			}

			bool simple_dirty = is_dirty || old_size != tree.m_node.m_size;
			tree.m_node.m_is_dirty = false;

			return simple_dirty;
		}

		/// <summary>
		/// The first child is a frame sized around the last child, and the middle Extend children
		/// are sized around it the same way. The parent then takes the frame's size.
		/// </summary>
		private static void ReplaceContainerWithExtend(RenderTree tree)
		{
			// 指定子节点大小与配置大小不符
			RenderContainer first_rc = tree.m_child_list[0].m_node;
			RenderContainer last_rc = tree.m_child_list[tree.m_child_list.Count-1].m_node;

			// 替换父节点大小
			first_rc.m_size.x = last_rc.m_size.x + first_rc.m_border.x + first_rc.m_border.y;
			first_rc.m_size.y = last_rc.m_size.y + first_rc.m_border.z + first_rc.m_border.w;
			first_rc.transform.localPosition = Vector3.zero;
			tree.m_node.m_size = first_rc.m_size;

			UIWidget first_uiw = first_rc.transform.GetComponent<UIWidget>();
			if (first_uiw != null)
			{
				first_uiw.width = Mathf.RoundToInt(first_rc.m_size.x);
				first_uiw.height = Mathf.RoundToInt(first_rc.m_size.y);
			}

			// 替换最后一个对应子节点的偏移量
			Vector3 pos = Vector3.zero;
			// Example: with the last child 200x100 and frame borders x = 10, y = 20, z = 5 and w =
			// 15, the frame is 230x120. The last child goes to (-5, 5), so its left edge is 10
			// right of the frame's left edge and its top edge is 5 below the frame's top.
			pos.x = - (first_rc.m_size.x - last_rc.m_size.x)/2 + first_rc.m_border.x;
			pos.y = (first_rc.m_size.y - last_rc.m_size.y)/2 - first_rc.m_border.z;
			last_rc.transform.localPosition = pos;

			// Only children between the first and the last are resized here. Each takes the last
			// child's size plus its own borders; its left edge sits border.x left of the last
			// child's left edge and its top edge border.z above the last child's top edge.
			for (int i = 1, icount = tree.m_child_list.Count - 1;i< icount;i++)
			{
				RenderContainer rc = tree.m_child_list[i].m_node;
				if (rc.gameObject.activeInHierarchy && rc.m_layout_type == LayoutType.Extend)
				{
					rc.m_size = last_rc.m_size;
					rc.m_size.x += (rc.m_border.x + rc.m_border.y);
					rc.m_size.y += (rc.m_border.z + rc.m_border.w);

					Vector3 offset = Vector3.zero;
					offset.x = (rc.m_size.x - last_rc.m_size.x)/2 - rc.m_border.x;
					offset.y = -(rc.m_size.y - last_rc.m_size.y)/2 + rc.m_border.z;
					rc.transform.localPosition = last_rc.transform.localPosition + offset;

					UIWidget uiw = rc.transform.GetComponent<UIWidget>();
					if (uiw != null)
					{
						uiw.width = Mathf.RoundToInt(rc.m_size.x);
						uiw.height = Mathf.RoundToInt(rc.m_size.y);
					}
				}
			}
		}

		/// <summary>
		/// Places active Auto children in a wrapping flow that starts at the parent's top-left
		/// corner. A stack holds the candidate top-left slots, with the slot right of the latest
		/// child on top and the slots for lower rows beneath it. Every active child then gets a
		/// pivot correction.
		/// </summary>
		private static void ReplaceContainerWithAuto(RenderTree tree)
		{
			Vector2 size = tree.m_node.m_size;
			// An auto axis is opened to 100000 so children never wrap on it.
			// CalculateContainerSize later replaces this size with the real one.
			if (tree.m_node.m_auto_width)
			{
				size.x = 100000f;
			}
			if (tree.m_node.m_auto_height)
			{
				size.y = 100000f;
			}
			tree.m_node.m_size = size;

			Stack<Vector2> helper_stack = new Stack<Vector2>();
			helper_stack.Push(new Vector2(tree.m_node.m_size.x/-2, tree.m_node.m_size.y/2));

			RenderContainer par_rc = tree.m_node;
			Vector2 last_box_top_left = new Vector2(par_rc.m_size.x/-2, -100000f);
			for (int i = 0, icount = tree.m_child_list.Count;i< icount;i++)
			{
				RenderContainer child_rc = tree.m_child_list[i].m_node;

				if (!child_rc.gameObject.activeInHierarchy)
					continue;

				Vector2 child_margin = child_rc.m_margin;
				if (child_rc.m_layout_type == LayoutType.Auto)
				{
					Vector2 new_top_left = Vector2.zero;
					// Slots are popped until one leaves room for the child's width plus margin.x
					// before the parent's right edge, with both sides rounded. The last remaining
					// slot is used even when the child does not fit. For example, in a 300-wide
					// parent, three 100-wide children fill the first row, and the fourth pops the
					// full slot at x = 150 and lands at x = -150 one row lower.
					while (helper_stack.Count > 0)
					{
						new_top_left = helper_stack.Peek();
						helper_stack.Pop();
						if (helper_stack.Count == 0 || 
						    Mathf.RoundToInt(par_rc.m_size.x/2 - new_top_left.x) >= Mathf.RoundToInt(child_rc.m_size.x + child_margin.x))
						{
							child_rc.transform.localPosition = GetContainerPosition(new_top_left, child_rc.m_size, child_margin);
							break;
						}
						else
						{
							last_box_top_left = new Vector2(new_top_left.x, -10000f);
						}
					}

					float bottom_y = new_top_left.y-(child_rc.m_size.y + child_margin.y);
					float slot_x = new_top_left.x;
					// Slots lying higher than this child's bottom are dropped, because the child
					// now covers them. The x of the last one dropped becomes where the slot below
					// this child starts.
					while (helper_stack.Count > 0)
					{
						Vector2 next_cell = helper_stack.Peek();
						if (next_cell.y - bottom_y > 0.001f)
						{
							slot_x = next_cell.x;
							helper_stack.Pop();
						}
						else
						{
							break;
						}
					}

					// A slot below this child is pushed only when its bottom is higher than the
					// previous box's bottom. Otherwise the lower slot already on the stack serves
					// the next row.
					if (bottom_y-last_box_top_left.y > 0.001f)
					{
						helper_stack.Push(new Vector2(slot_x, bottom_y));
					}
					// This slot, to the right of the child at the same top, is pushed last so it
					// is tried first.
					helper_stack.Push(new Vector2(new_top_left.x + child_rc.m_size.x + child_margin.x, new_top_left.y));
					last_box_top_left = new Vector2(new_top_left.x + child_rc.m_size.x + child_margin.x, bottom_y);
				}

				// The flow computed a centre, so the child is moved to where its pivot must sit.
				// This also runs for active children that are not Auto.
				FixRenderContainerPosition(child_rc);
			}
		}

		/// <summary>
		/// Aim children are aligned against the parent's current m_size, so this needs the size
		/// computed just before it.
		/// </summary>
		private static void ReplaceContainerWithAim(RenderTree tree)
		{
			RenderContainer par_rc = tree.m_node;
			for (int i = 0, icount = tree.m_child_list.Count;i< icount;i++)
			{
				RenderContainer child_rc = tree.m_child_list[i].m_node;

				if (!child_rc.gameObject.activeInHierarchy)
					continue;

				Vector2 child_margin = child_rc.m_margin;
				if (child_rc.m_layout_type == LayoutType.Aim)
				{
					child_rc.transform.localPosition = GetAlignPosition(child_rc.m_align, par_rc.m_size, child_rc.m_size, child_margin);
				}
			}
		}

		/// <summary>
		/// Sizes a container from its children: the bounding box of their centred rectangles,
		/// optionally only the Auto ones. Only the axes flagged auto change. A leaf that is neither
		/// Extend nor child-ignoring takes the size of its NGUI widget bounds.
		/// </summary>
		private static void CalculateContainerSize(RenderTree tree, bool only_auto = false)
		{
			if (tree.m_child_list.Count > 0)
			{
				float right = int.MinValue;
				float left = int.MaxValue;
				float left_ignore_margin = int.MaxValue;
				float up = int.MinValue;
				float down = int.MaxValue;
				float up_ignore_margin = int.MinValue;

				for (int i = 0, icount = tree.m_child_list.Count; i < icount;i++)
				{
					RenderContainer child_rc = tree.m_child_list[i].m_node;

					if (only_auto && child_rc.m_layout_type != LayoutType.Auto)
						continue;

					if (child_rc.gameObject.activeInHierarchy)
					{
						Vector2 center_pos = GetCenterPos(child_rc.m_pivot, child_rc.m_size);
						Vector3 child_tran_relative_pos = child_rc.transform.localPosition;
						child_tran_relative_pos.x += center_pos.x;
						child_tran_relative_pos.y += center_pos.y;
						Vector2 child_size = child_rc.m_size;
						// Margins enlarge the box only on the top and left, matching how
						// GetContainerPosition offsets children right and down from their slot.
						// The box that ignores margins keeps those two edges tight.
						up = Mathf.Max(up, child_tran_relative_pos.y+child_size.y/2+child_rc.m_margin.y);
						down = Mathf.Min(down, child_tran_relative_pos.y-child_size.y/2);
						left = Mathf.Min (left, child_tran_relative_pos.x-child_size.x/2-child_rc.m_margin.x);
						right = Mathf.Max(right, child_tran_relative_pos.x+child_size.x/2);
						up_ignore_margin = Mathf.Max(up_ignore_margin, child_tran_relative_pos.y+child_size.y/2);
						left_ignore_margin = Mathf.Min(left_ignore_margin, child_tran_relative_pos.x-child_size.x/2);
					}
				}
				Vector2 new_size = tree.m_node.m_size;
				if (tree.m_node.m_is_size_ingore_margin)
				{
					if(tree.m_node.m_auto_width)
					{
						new_size.x = right - left_ignore_margin;
					}
					if(tree.m_node.m_auto_height)
					{
						new_size.y = up_ignore_margin - down;
					}
				}
				else
				{
					if(tree.m_node.m_auto_width)
					{
						new_size.x = right - left;
					}
					if(tree.m_node.m_auto_height)
					{
						new_size.y = up - down;
					}
				}

				// up - up_ignore_margin is how far margins raised the top edge. A margin-ignoring
				// container uses it to shift its Auto children.
				CalculateContainerSize (tree, new_size, up-up_ignore_margin);
			}
			else if(tree.m_node.m_layout_type != LayoutType.Extend && !tree.m_node.m_is_child_ignore)
			{
				Vector2 new_size = NGUIMath.CalculateRelativeWidgetBounds(tree.m_node.transform).size;

				if (new_size != tree.m_node.m_size)
				{
					tree.m_node.m_size = new_size;
				}
			}
		}

		/// <summary>
		/// Applies a new size and keeps the Auto children fixed to the top-left corner by moving
		/// them by half the size change. Aim children are re-aligned to the new size. A
		/// margin-ignoring container is always treated as changed.
		/// </summary>
		private static void CalculateContainerSize(RenderTree tree, Vector2 new_size, float y_offset = 0f)
		{
			Vector3 offset = Vector3.zero;
			bool child_hias_dirty = false;
			if (new_size != tree.m_node.m_size)
			{
				child_hias_dirty = true;
				// Example: a width shrinking from 100000 to 300 moves Auto children right by
				// 49850, so a child whose left edge was at -50000 ends up at -150, on the new left
				// edge.
				offset.x = (tree.m_node.m_size.x - new_size.x)/2;
				offset.y = (new_size.y - tree.m_node.m_size.y)/2;
			}

			if (tree.m_node.m_is_size_ingore_margin)
			{
				child_hias_dirty = true;
				offset.y += y_offset;
			}

			if (child_hias_dirty)
			{
				for (int i = 0, icount = tree.m_child_list.Count;i< icount;i++)
				{
					RenderContainer child_rc = tree.m_child_list[i].m_node;
					if (child_rc.m_layout_type == LayoutType.Auto)
					{
						child_rc.transform.localPosition += offset;
					}
					else if (child_rc.m_layout_type == LayoutType.Aim)
					{
						child_rc.transform.localPosition = GetAlignPosition(child_rc.m_align, new_size, child_rc.m_size, child_rc.m_margin);
					}
				}

				tree.m_node.m_size = new_size;
			}
		}

		private static void FixRenderContainerPosition(RenderContainer child_rc)
		{
			if (child_rc.m_pivot != UIWidget.Pivot.Center)
			{
				Vector2 center_pos = GetCenterPos(child_rc.m_pivot, child_rc.m_size);
				Vector3 pos = child_rc.transform.localPosition;
				pos.x -= center_pos.x;
				pos.y -= center_pos.y;
				child_rc.transform.localPosition = pos;
			}
		}

		/// <summary>
		/// Offset from a widget's pivot to its centre. For example, TopLeft with size 100x40 gives
		/// (50, -20), and Center gives zero.
		/// </summary>
		private static Vector2 GetCenterPos(UIWidget.Pivot pivot, Vector2 size)
		{
			Vector2 delta = Vector2.zero;

			switch(pivot)
			{
			case UIWidget.Pivot.TopLeft:
			case UIWidget.Pivot.Left:
			case UIWidget.Pivot.BottomLeft:
				delta.x = size.x/2;
				break;

			case UIWidget.Pivot.TopRight:
			case UIWidget.Pivot.Right:
			case UIWidget.Pivot.BottomRight:
				delta.x = -size.x/2;
				break;
			}
			
			switch (pivot)
			{
			case UIWidget.Pivot.TopLeft:
			case UIWidget.Pivot.Top:
			case UIWidget.Pivot.TopRight:
				delta.y = -size.y/2;
				break;
				
			case UIWidget.Pivot.BottomLeft:
			case UIWidget.Pivot.Bottom:
			case UIWidget.Pivot.BottomRight:
				delta.y = size.y/2;
				break;
			}
			return delta;
		}

		/// <summary>
		/// Post-order pass that counts how many RenderContainer components it destroys in this
		/// subtree. A container is destroyed only when it has no id, is not auto-sized, and none of
		/// its direct children are auto-sized.
		/// </summary>
		private static int RemoveUnnecessaryRenderContainer(RenderTree tree)
		{
			int rc_count = 0;
			bool can_destroy = true;
			for (int i=0,icount = tree.m_child_list.Count;i<icount;i++)
			{
				if (tree.m_child_list[i].m_node.m_auto_width || tree.m_child_list[i].m_node.m_auto_height)
				{
					can_destroy = false;
				}
				rc_count += RemoveUnnecessaryRenderContainer(tree.m_child_list[i]);
			}
			if (can_destroy && string.IsNullOrEmpty(tree.m_node.m_id) && !tree.m_node.m_auto_width && !tree.m_node.m_auto_height)
			{
				rc_count++;

				// Only the component is removed; its GameObject stays, and the tree node still
				// holds the reference.
				UnityEngine.Object.DestroyImmediate(tree.m_node);
			}
			return rc_count;
		}

		/// <summary>
		/// Centre position of a child inside a parent centred at the origin. Margin.x moves it
		/// inward from the left or right edge, and rightward when centred. Margin.y moves it inward
		/// from the top or bottom edge, and downward when centred. Any other anchor value yields
		/// zero.
		/// </summary>
		public static Vector3 GetAlignPosition(Anchor an, Vector2 par_size, Vector2 child_size, Vector2 margin)
		{
			Vector3 pos = Vector3.zero;
			switch(an)
			{
			case Anchor.TopLeft:
				// Example: a parent 400x300 with a child 100x50 and margin (10, 5) gives (-140,
				// 120), so the child's left edge is at -190, 10 inside the parent's -200.
				pos.x = (child_size.x - par_size.x)/2 + margin.x;
				pos.y = (par_size.y - child_size.y)/2 - margin.y;
				break;
				
			case Anchor.TopCenter:
				pos.x = margin.x;
				pos.y = (par_size.y - child_size.y)/2 - margin.y;
				break;
				
			case Anchor.TopRight:
				pos.x = (par_size.x - child_size.x)/2 - margin.x;
				pos.y = (par_size.y - child_size.y)/2 - margin.y;
				break;
				
			case Anchor.CenterLeft:
				pos.x = (child_size.x - par_size.x)/2 + margin.x;
				pos.y = - margin.y;
				break;
				
			case Anchor.CenterCenter:
				pos.x = margin.x;
				pos.y = - margin.y;
				break;
				
			case Anchor.CenterRight:
				pos.x = (par_size.x - child_size.x)/2 - margin.x;
				pos.y = - margin.y;
				break;
				
			case Anchor.BottomLeft:
				pos.x = (child_size.x - par_size.x)/2 + margin.x;
				pos.y = (child_size.y - par_size.y)/2 + margin.y;
				break;
				
			case Anchor.BottomCenter:
				pos.x = margin.x;
				pos.y = (child_size.y - par_size.y)/2 + margin.y;
				break;
				
			case Anchor.BottomRight:
				pos.x = (par_size.x - child_size.x)/2 - margin.x;
				pos.y = (child_size.y - par_size.y)/2 + margin.y;
				break;
			}
			return pos;
		}

		/// <summary>
		/// Centre of a child whose top-left corner lies margin.x right of and margin.y below
		/// top_left. For example, (-150, 100) with size 100x50 and no margin gives (-100, 75).
		/// </summary>
		public static Vector3 GetContainerPosition(Vector2 top_left, Vector2 child_size, Vector2 margin)
		{
			Vector3 pos = Vector3.zero;
			pos.x = child_size.x/2 + top_left.x + margin.x;
			pos.y = top_left.y - child_size.y/2 - margin.y;
			return pos;
		}

		/// <summary>
		/// Breadth-first walk over every descendant of trans, inactive ones included but not trans
		/// itself. It returns the transforms whose RenderContainer is BodyExtend, in the order
		/// found.
		/// </summary>
		public static List<Transform> GetTransformListWithBodyExt(Transform trans)
		{
			List<Transform> all_trans = new List<Transform>();
			List<Transform> body_ext_trans = new List<Transform>();
			int cur_idx = 0;
			for (int i=0,icount=trans.childCount;i<icount;i++)
			{
				all_trans.Add(trans.GetChild(i));
			}
			// all_trans grows while it is being read, so it works as the queue of transforms still
			// to visit.
			for (;cur_idx<all_trans.Count;cur_idx++)
			{
				Transform cur_trans = all_trans[cur_idx];
				RenderContainer cur_rc = cur_trans.GetComponent<RenderContainer>();
				if (cur_rc != null &&  cur_rc.m_layout_type == LayoutType.BodyExtend)
				{
					body_ext_trans.Add(cur_trans);
				}
				for (int i=0,icount=cur_trans.childCount;i<icount;i++)
				{
					all_trans.Add(cur_trans.GetChild(i));
				}
			}

			return body_ext_trans;
		}
	}
}
