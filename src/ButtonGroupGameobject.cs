/// <summary>
/// Component form of the tab group. It does the same name-matched switching of "tab_selected_bg"
/// and "tab_unselect_bg" as ButtonGroup, without an add method or the label variant. Its public
/// button_list is filled from outside, for example in the Unity inspector. Both InitGroup overloads
/// leave the group unchanged.
/// </summary>
public class ButtonGroupGameobject : UnityEngine.MonoBehaviour
{
    public System.Collections.Generic.List<UnityEngine.Transform> button_list = new System.Collections.Generic.List<UnityEngine.Transform>();
    private UnityEngine.Transform last_click_trans;

    public void InitGroup(UnityEngine.Color select_color, UnityEngine.Color unselect_color)
    {
    }

    public void InitGroup()
    {
    }

    /// <summary>
    /// Returns false only for null. Any other transform is recorded as the last click, and true is
    /// returned even when it matches no button, which leaves every button unselected.
    /// </summary>
    public bool ClickOnObject(UnityEngine.Transform cur_click_tran)
    {
        if (cur_click_tran == null)
        {
            return false;
        }
        UILabel oneWidget = null;
        this.last_click_trans = cur_click_tran;
        for (int i = 0; i < this.button_list.Count; i++)
        {
            oneWidget = Util.GetOneWidget<UILabel>(this.button_list[i]);
            if (cur_click_tran.name == this.button_list[i].name)
            {
                Util.SetActive(Util.GetTrans(this.button_list[i], "tab_selected_bg"), true);
                Util.SetActive(Util.GetTrans(this.button_list[i], "tab_unselect_bg"), false);
            }
            else
            {
                Util.SetActive(Util.GetTrans(this.button_list[i], "tab_selected_bg"), false);
                Util.SetActive(Util.GetTrans(this.button_list[i], "tab_unselect_bg"), true);
            }
        }
        return true;
    }

    public void ResetButton()
    {
        UILabel oneWidget = null;
        for (int i = 0; i < this.button_list.Count; i++)
        {
            oneWidget = Util.GetOneWidget<UILabel>(this.button_list[i]);
            Util.SetActive(Util.GetTrans(this.button_list[i], "tab_selected_bg"), false);
            Util.SetActive(Util.GetTrans(this.button_list[i], "tab_unselect_bg"), true);
        }
        this.last_click_trans = null;
    }

    /// <summary>
    /// go must be non-null, since its transform is read before any check.
    /// </summary>
    public bool ClickOnObject(UnityEngine.GameObject go)
    {
        return this.ClickOnObject(go.transform);
    }

    /// <summary>
    /// Returns false and changes nothing when no button has this name; otherwise the first match is
    /// clicked.
    /// </summary>
    public bool ClickOnObject(string name)
    {
        for (int i = 0; i < this.button_list.Count; i++)
        {
            if (this.button_list[i].name == name)
            {
                return this.ClickOnObject(this.button_list[i]);
            }
        }
        return false;
    }

    private UnityEngine.Color m_select_color = UiUtil.GetEnumColor(UiUtil.EnumType.LightYellow);

    private UnityEngine.Color m_unselect_color = UiUtil.GetEnumColor(UiUtil.EnumType.DarkOrange);
}
