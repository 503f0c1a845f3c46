using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using System;
using System.Text;
using System.Text.RegularExpressions;

public class OnClickHandle : MonoBehaviour
{
    public enum Trigger
    {
        OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick,
    }

    public Trigger trigger = Trigger.OnClick;

    private Action ClickPreAction;

    /// <summary>
    /// 点击按钮预先处理Action
    /// </summary>
    /// <param name="func">Func.</param>
    [NoToLua]
    public void SetClickPreAction(Action func)
    {
        ClickPreAction = func;
    }

    private static Action<string, Transform> ClickCallback = null;
    /// <summary>
    /// 点击回调函数
    /// </summary>
    /// <param name="func">Func.</param>
    public static void SetClickCallback(Action<string, Transform> func)
    {
        ClickCallback = func;
    }

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick){
			HandleClick();
        }
    }

	void OnPress(bool isPressed)
	{
		if (enabled && ((isPressed && trigger == Trigger.OnPress) ||
			(!isPressed && trigger == Trigger.OnRelease))){
			HandleClick();
        }
    }


    private static StringBuilder m_trans_path_name = new StringBuilder();
    void HandleClick()
    {
		Hashtable ht = new Hashtable();
        m_trans_path_name.Remove(0, m_trans_path_name.Length);

        ht.Add("button", transform);
		GameObject uiwindow = null;
		Transform t = transform;
        string window_name = string.Empty;

		while (t!=null){
            if (m_trans_path_name.Length == 0)
            {
                m_trans_path_name.Insert(0, t.name);
            }
            else 
            {
                m_trans_path_name.Insert(0, t.name + "/");
            }

			if (t.GetComponent<Form>() != null){
				List<FormParam> listWidget = new List<FormParam> ();
				Util.GetAllWidget<FormParam> (t, ref listWidget);
				for (int i=0;i<listWidget.Count;++i){
					if (ht.Contains (listWidget [i].ParamKey ())){
                        Debuger.LogError("[FormParam exist].");
						ht.Remove (listWidget [i].ParamKey ());
					}
                    Debuger.LogWarning(listWidget[i].ParamKey() + ", " + listWidget[i].ParamValue());
					ht.Add (listWidget [i].ParamKey (), listWidget [i].ParamValue ());
				}
			}

			if (t.name.EndsWith(WindowManager.WINDOW_END)){
				uiwindow = t.gameObject;
                window_name = uiwindow.name.Replace(WindowManager.WINDOW_END, string.Empty);
				break;
			}else if (t.name.EndsWith(SceneManager.SCENE_END)){
				uiwindow = t.gameObject;
                window_name = uiwindow.name.Replace(SceneManager.SCENE_END, string.Empty);
				break;
			}

			t = t.parent;
        }

        if (uiwindow == null) {
			Debuger.LogError ("uiwindow not exist!");
			return;
		}

        #if (USE_BUGLY)
        if (Const.INIT_REQUEST_OVER)
        {
            LogManager.CBLog("click_button:" + m_trans_path_name.ToString(), false, false);
            #if !UNITY_EDITOR
            BuglyAgent.PrintLog(LogSeverity.LogWarning, "click_button:{0}", m_trans_path_name.ToString());
            #endif
        }
        #endif

        RewardForm form = transform.GetComponent<RewardForm>();
        if (null != form)
        {
            Hashtable htbl = new Hashtable();
            htbl.Add("trans", transform);
            htbl.Add("reward", form.m_reward);
            MsgManager.Broadcast(MsgHelper.Action("RewardDialog", "action_open"), htbl);
        }
        else if (t.GetComponent<ViewBaseLua>() != null)
        {
            if(null != ClickPreAction)
            {
                ClickPreAction.Invoke();
            }
            String actionName = MsgHelper.Action(window_name, "action_" + transform.name);
            //屏蔽掉方括号里的内容
            actionName = Regex.Replace(actionName, @"\[[^\]]*\]", string.Empty);

            if(null != ClickCallback)
            {
                ClickCallback(actionName, transform);
            }
        }else{
            if(null != ClickPreAction)
            {
                ClickPreAction.Invoke();
            }
            string action = MsgHelper.Action(window_name, "action_" + transform.name);
            MsgManager.Broadcast(action, ht);
        } 
    }
}
