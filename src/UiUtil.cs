using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

/// <summary>
/// Reads and writes the NGUI widget on one Transform: label, sprite, texture, slider, colour,
/// label style, size and colliders. A Transform without the widget is left alone.
/// </summary>
public static class UiUtil
{
    public enum EnumType
    {
        LightYellow,
        DarkOrange,
    }

    // Style last set on each label; entries go with their labels.
    static ConditionalWeakTable<UILabel, object> s_label_styles = new ConditionalWeakTable<UILabel, object>();
    static Regex s_style_regex = new Regex("^(.*?)(\\d+)[NB]");
    // Colour words of the style names and their named colours (brown #A52A2A, pink #FFC0CB).
    static string[] s_color_names = { "LightYellow", "Yellow", "White", "Brown", "Red", "Gray", "Green", "Blue", "Black", "Pink" };
    static Color[] s_colors = { new Color(1f, 1f, 224f / 255f), Color.yellow, Color.white, new Color(165f / 255f, 42f / 255f, 42f / 255f),
        Color.red, new Color(0.5f, 0.5f, 0.5f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(0f, 0f, 0f), new Color(1f, 192f / 255f, 203f / 255f) };

    /// <summary>
    /// The named colours of the same names (light yellow #FFFFE0, dark orange #FF8C00).
    /// </summary>
    public static Color GetEnumColor(EnumType type)
    {
        switch (type)
        {
            case EnumType.LightYellow:
                return new Color(1f, 1f, 224f / 255f);
            case EnumType.DarkOrange:
                return new Color(1f, 140f / 255f, 0f);
        }
        return Color.white;
    }

    // label //

    public static string GetLabel(Transform t)
    {
        UILabel label = Util.GetOneWidget<UILabel>(t);
        if (label == null)
            return string.Empty;
        return label.text;
    }

    public static void SetLabel(Transform t, string text)
    {
        UILabel label = Util.GetOneWidget<UILabel>(t);
        if (label != null)
            label.text = text;
    }

    public static LabelStyle GetLabelStyle(Transform t)
    {
        UILabel label = Util.GetOneWidget<UILabel>(t);
        object style;
        if (label != null && s_label_styles.TryGetValue(label, out style))
            return (LabelStyle)style;
        return LabelStyle.None;
    }

    /// <summary>
    /// Applies what the style's name says: "Brown20N" is brown, size 20; a colour word is the last
    /// one before the size ("BackGroundWhite24B" is white). Names without these keep the label's.
    /// </summary>
    public static void SetLabelStyle(Transform t, LabelStyle style)
    {
        UILabel label = Util.GetOneWidget<UILabel>(t);
        if (label == null)
            return;
        s_label_styles.Remove(label);
        s_label_styles.Add(label, style);
        Match match = s_style_regex.Match(style.ToString());
        if (!match.Success)
            return;
        label.fontSize = int.Parse(match.Groups[2].Value);
        string prefix = match.Groups[1].Value;
        for (int i = 0; i < s_color_names.Length; ++i)
        {
            if (prefix.EndsWith(s_color_names[i]))
            {
                label.color = s_colors[i];
                return;
            }
        }
    }

    // sprite and texture //

    public static void SetTexture(Transform t, Texture texture)
    {
        UITexture ui_texture = Util.GetOneWidget<UITexture>(t);
        if (ui_texture != null)
            ui_texture.mainTexture = texture;
    }

    public static void SetSprite(Transform t, string sprite_name)
    {
        UISprite sprite = Util.GetOneWidget<UISprite>(t);
        if (sprite != null)
            sprite.spriteName = sprite_name;
    }

    /// <summary>
    /// Fits the widget's texture into a max_size square, keeping its aspect: a 200x100 texture
    /// with 50 gives 50x25.
    /// </summary>
    public static void AdjustToMaxSize(Transform t, float max_size)
    {
        UIWidget widget = Util.GetOneWidget<UIWidget>(t);
        if (widget == null || widget.mainTexture == null)
            return;
        float tex_w = widget.mainTexture.width;
        float tex_h = widget.mainTexture.height;
        if (tex_w <= 0 || tex_h <= 0)
            return;
        float scale = max_size / Mathf.Max(tex_w, tex_h);
        widget.width = (int)(tex_w * scale);
        widget.height = (int)(tex_h * scale);
    }

    /// <summary>
    /// Pixel size of the texture times relative_size: 0.5 on 256x128 gives 128x64.
    /// </summary>
    public static void SetObjAdaptTexture(Transform t, float relative_size)
    {
        ScalePixelPerfect(Util.GetOneWidget<UITexture>(t), relative_size);
    }

    /// <summary>
    /// Pixel size of the sprite times size.
    /// </summary>
    public static void SetObjAdaptSpriteSize(Transform t, float size)
    {
        ScalePixelPerfect(Util.GetOneWidget<UISprite>(t), size);
    }

    static void ScalePixelPerfect(UIWidget widget, float scale)
    {
        if (widget == null)
            return;
        widget.MakePixelPerfect();
        widget.width = (int)(widget.width * scale);
        widget.height = (int)(widget.height * scale);
    }

    public static void MakePixelPerfect(Transform t)
    {
        UIWidget widget = Util.GetOneWidget<UIWidget>(t);
        if (widget != null)
            widget.MakePixelPerfect();
    }

    // slider, colour //

    public static float GetSlider(Transform t)
    {
        UISlider slider = Util.GetOneWidget<UISlider>(t);
        if (slider == null)
            return 0f;
        return slider.value;
    }

    public static void SetSlider(Transform t, float value)
    {
        UISlider slider = Util.GetOneWidget<UISlider>(t);
        if (slider != null)
            slider.value = value;
    }

    public static Color GetColor(Transform t)
    {
        UIWidget widget = Util.GetOneWidget<UIWidget>(t);
        if (widget == null)
            return Color.white;
        return widget.color;
    }

    public static void SetColor(Transform t, Color color)
    {
        UIWidget widget = Util.GetOneWidget<UIWidget>(t);
        if (widget != null)
            widget.color = color;
    }

    // hierarchy //

    /// <summary>
    /// Moves t under parent and gives it the parent's layer, so the parent's camera draws it.
    /// </summary>
    public static void SetParent(Transform t, Transform parent)
    {
        if (t == null)
            return;
        t.parent = parent;
        if (parent != null)
            Util.SetLayer(t.gameObject, parent.gameObject.layer);
    }

    /// <summary>
    /// Turns every collider of t and its children on or off.
    /// </summary>
    public static void SetClickable(Transform t, bool clickable)
    {
        List<BoxCollider> list = new List<BoxCollider>();
        Util.GetAllWidget<BoxCollider>(t, ref list);
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].enabled = clickable;
        }
    }

    public static void SetSelfClickable(Transform t, bool clickable)
    {
        BoxCollider col = Util.GetOneWidget<BoxCollider>(t);
        if (col != null)
            col.enabled = clickable;
    }

    /// <summary>
    /// Moves target vertically next to up_trans, gap units (in target's space) apart: with
    /// is_below target's top goes under up_trans's bottom, else target's bottom goes over its
    /// top. The edges are the widget bounds; a Transform without widgets is a point.
    /// </summary>
    public static void SetWidgetUpDown(Transform up_trans, Transform target, int gap, bool is_below)
    {
        if (up_trans == null || target == null)
            return;
        Bounds up_bounds = NGUIMath.CalculateRelativeWidgetBounds(up_trans);
        Bounds target_bounds = NGUIMath.CalculateRelativeWidgetBounds(target);
        float edge_y, target_edge_y;
        if (is_below)
        {
            edge_y = up_trans.TransformPoint(new Vector3(0f, up_bounds.min.y, 0f)).y;
            target_edge_y = target.TransformPoint(new Vector3(0f, target_bounds.max.y + gap, 0f)).y;
        }
        else
        {
            edge_y = up_trans.TransformPoint(new Vector3(0f, up_bounds.max.y, 0f)).y;
            target_edge_y = target.TransformPoint(new Vector3(0f, target_bounds.min.y - gap, 0f)).y;
        }
        target.position += new Vector3(0f, edge_y - target_edge_y, 0f);
    }

    /// <summary>
    /// The rule of ViewBase.Init: a "_page" child (not "_pop_page") holding
    /// "foot/foot_extra_height_root" makes a full-screen window.
    /// </summary>
    public static bool IsFullScreenWindow(Transform t)
    {
        if (t == null)
            return false;
        for (int i = 0, count = t.childCount; i < count; ++i)
        {
            Transform child = t.GetChild(i);
            if (child.name.EndsWith("_page") && !child.name.EndsWith("_pop_page") && child.Find("foot/foot_extra_height_root") != null)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Puts the camera object on layer and lets its Camera draw and its UICamera take events on
    /// that layer only, as ViewBase.SetUICameraLayer does.
    /// </summary>
    public static void SetUICameraLayer(GameObject view_camera, int layer)
    {
        if (view_camera == null)
            return;
        view_camera.layer = layer;
        Camera camera = view_camera.GetComponent<Camera>();
        if (camera != null)
            camera.cullingMask = 1 << layer;
        UICamera ui_camera = view_camera.GetComponent<UICamera>();
        if (ui_camera != null)
            ui_camera.eventReceiverMask = 1 << layer;
    }
}
