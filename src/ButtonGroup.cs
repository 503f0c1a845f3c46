/// <summary>
/// Keeps an ordered list of tab button transforms and shows one of them as selected by switching
/// each button's child objects named "tab_selected_bg" and "tab_unselect_bg". The label variant
/// also switches the children "select_lb" and "unselect_lb". Buttons are added through
/// AddButtonInGroup and matched to a click by transform name, not by reference. Each click method
/// records the clicked transform for LastClickObj, and ResetButton shows every button as unselected
/// and clears that record.
/// </summary>
public class ButtonGroup
{
    /// <summary>
    /// Buttons keep the order they were added in and may repeat. Because clicks match by name,
    /// every entry that shares the clicked name is shown as selected.
    /// </summary>
    public System.Collections.Generic.List<UnityEngine.Transform> button_list = new System.Collections.Generic.List<UnityEngine.Transform>();
    private UnityEngine.Transform last_click_trans;

    /// <summary>
    /// Replaces the colours set by the field initializers at the end of the class.
    /// </summary>
    public void InitGroup(UnityEngine.Color select_color, UnityEngine.Color unselect_color)
    {
        this.m_select_color = select_color;
        this.m_unselect_color = unselect_color;
    }

    public void InitGroup()
    {
    }

    public void AddButtonInGroup(UnityEngine.Transform button)
    {
        // A null button is logged and left out, so this method never puts null into the list.
        if (button == null)
        {
            UnityEngine.Debug.LogWarning("Add Button group null.");
        }
        else
        {
            this.button_list.Add(button);
        }
    }

    public UnityEngine.Transform LastClickObj()
    {
        return this.last_click_trans;
    }

    /// <summary>
    /// Returns false only for a null transform. Any other transform returns true even when no
    /// button has its name, and then every button ends up unselected. Example: with buttons "tab1"
    /// and "tab2", clicking "tab2" shows tab1's unselect background and tab2's selected one.
    /// </summary>
    public bool ClickOnObject(UnityEngine.Transform cur_click_tran)
    {
        if (cur_click_tran == null)
        {
            return false;
        }
        UILabel oneWidget = null;
        // The transform is recorded before the loop, so LastClickObj returns it even when it
        // matches no button.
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
    /// go must not be null, because its transform is read before the null check in the Transform
    /// overload.
    /// </summary>
    public bool ClickOnObject(UnityEngine.GameObject go)
    {
        return this.ClickOnObject(go.transform);
    }

    /// <summary>
    /// Selects the first button with this name. When no button has it, returns false and changes
    /// neither the buttons nor the recorded click.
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

    /// <summary>
    /// Follows the same selection and return rules as ClickOnObject. It also switches the select_lb
    /// and unselect_lb children, so the label follows the selection.
    /// </summary>
    public bool ClickObjectLabel(UnityEngine.Transform cur_click_tran)
    {
        if (cur_click_tran == null)
        {
            return false;
        }
        this.last_click_trans = cur_click_tran;
        for (int i = 0; i < this.button_list.Count; i++)
        {
            if (cur_click_tran.name == this.button_list[i].name)
            {
                Util.SetActive(Util.GetTrans(this.button_list[i], "tab_selected_bg"), true);
                Util.SetActive(Util.GetTrans(this.button_list[i], "tab_unselect_bg"), false);
                Util.SetActive(Util.GetTrans(this.button_list[i], "select_lb"), true);
                Util.SetActive(Util.GetTrans(this.button_list[i], "unselect_lb"), false);
            }
            else
            {
                Util.SetActive(Util.GetTrans(this.button_list[i], "tab_selected_bg"), false);
                Util.SetActive(Util.GetTrans(this.button_list[i], "tab_unselect_bg"), true);
                Util.SetActive(Util.GetTrans(this.button_list[i], "select_lb"), false);
                Util.SetActive(Util.GetTrans(this.button_list[i], "unselect_lb"), true);
            }
        }
        return true;
    }

    public bool ClickObjectLabel(UnityEngine.GameObject go)
    {
        return this.ClickObjectLabel(go.transform);
    }

    public bool ClickObjectLabel(string name)
    {
        for (int i = 0; i < this.button_list.Count; i++)
        {
            if (this.button_list[i].name == name)
            {
                return this.ClickObjectLabel(this.button_list[i]);
            }
        }
        return false;
    }

    private UnityEngine.Color m_select_color = UiUtil.GetEnumColor(UiUtil.EnumType.LightYellow);

    private UnityEngine.Color m_unselect_color = UiUtil.GetEnumColor(UiUtil.EnumType.DarkOrange);

    private LabelStyle m_select_style = LabelStyle.LightYellow26BOutline;

    private LabelStyle m_unselect_style = LabelStyle.Yellow26BOutline;
}
