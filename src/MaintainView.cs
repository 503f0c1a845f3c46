/*
 * Renders the maintenance window from the MaintainInfo given under "maintain": view_open picks a
 * tab by m_status and fills its description, and the OK button opens m_app_url for status 3 or
 * broadcasts the close action otherwise.
 */
using System.Collections;

/// <summary>
/// 游戏维护View
/// </summary>
public class MaintainView : WindowBaseView
{
	private UIPlayTween play_tween;
	private TabGroupGameobject m_tab_group;
	private MaintainInfo m_maintain;

	public override void view_init( System.Collections.Hashtable map )
	{
		m_ui_container.Prepare( new string[]
                            {
                                "maintian_tab_root",// 总选项组
                                "must_update_tab",// 必须更新
                                "recommend_update_tab",// 推荐更新
                                "normal_tab",// 系统维护
                                "updating_desc",// 取得的原因
                                "recommend_desc",// 取得的原因
                                "normal_desc",// 取得的原因
                            } );

		play_tween = m_trans.GetComponent<UIPlayTween>();
		m_tab_group = m_ui_container["maintian_tab_root"].transform.GetComponent<TabGroupGameobject>();

		// Draws the window 100 above the basic layer.
		window_depth = Const.LAYER_BASIC + 100;
	}

	public override IEnumerator view_open( System.Collections.Hashtable map )
	{
		Util.SetActive( m_trans, true );

		if ( play_tween != null )
		{
			play_tween.Play( true );
		}

		// Expects map to hold a MaintainInfo under "maintain", the key MaintainCtl.action_open
		// passes to AddParam; a missing entry throws NullReferenceException here or at the switch.
		m_maintain = (MaintainInfo)map["maintain"];
        m_ui_container["title_lb"].text = MaintainModel.GetMaintainLabelById("16022");
        m_ui_container["normal_tab"]["Label"].text = MaintainModel.GetMaintainLabelById("16023");
        // Status 2 shows the must-update tab, 4 the recommended tab, 1 and 3 the normal tab; any
        // other value leaves the previous tab and text unchanged.
        switch (m_maintain.m_status)
		{
			case 2:
					m_tab_group.SetTab( m_ui_container["must_update_tab"].transform );
					m_ui_container["updating_desc"].text = m_maintain.m_maintain_info;
					break;
			case 4:
					m_tab_group.SetTab( m_ui_container["recommend_update_tab"].transform );
					m_ui_container["recommend_desc"].text = m_maintain.m_maintain_info;
					break;
			case 1:
			case 3:
					m_tab_group.SetTab( m_ui_container["normal_tab"].transform );
					m_ui_container["normal_desc"].text = m_maintain.m_maintain_info;
					break;
		}

		yield break;
	}

	public override IEnumerator view_close( System.Collections.Hashtable map )
	{
		if ( play_tween != null )
		{
			play_tween.Play( false );
		}
		else
		{
			// Without a tween the window is hidden directly.
			m_ui_container[m_trans].active = false;
		}

		yield break;
	}

	private void view_ok_btn(System.Collections.Hashtable map)
	{
		// Status 3 returns without closing, so the window stays open; an empty URL makes the
		// button do nothing.
		if (m_maintain.m_status == 3)//开服维护打开下载地址
		{
			if (!string.IsNullOrEmpty(m_maintain.m_app_url))
			{
				UnityEngine.Application.OpenURL(m_maintain.m_app_url);
			}
			return;
		}

		MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_close"), null);
	}
}
