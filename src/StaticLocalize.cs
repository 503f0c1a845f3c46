/*
 * Translates an NGUI label's text or a sprite's name by key, and registers with BaseLocalize while
 * enabled so that LocalizeAll refreshes it.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[AddComponentMenu("/StaticLocalize")]
public class StaticLocalize : MonoBehaviour {
    public string key;

    public string value
    {
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                var widget = GetComponent<UIWidget>();
                var lbl = widget as UILabel;
                var spr = widget as UISprite;

                if (lbl != null)
                {
                    var inputField = NGUITools.FindInParents<UIInput>(lbl.gameObject);
                    // A label that is an input field's own label shows placeholder text, so the
                    // value goes to defaultText instead of text.
                    if (inputField != null && inputField.label == lbl)
                        inputField.defaultText = value;
                    else
                        lbl.text = value;
                }
                else if (spr != null)
                {
                    UIButton btn = NGUITools.FindInParents<UIButton>(spr.gameObject);
                    // When the sprite is the button's tween target, normalSprite is updated too,
                    // so the button's normal state uses the translated sprite.
                    if (btn != null && btn.tweenTarget == spr.gameObject)
                    {
                        btn.normalSprite = value;
                    }

                    spr.spriteName = value;
                    spr.MakePixelPerfect();
                }
            }
        }
    } 

    void OnEnable() { BaseLocalize.AddLocalize(this); OnLocalize(); }
    void OnDisable() { BaseLocalize.RemoveLocalize(this); }

    public void OnLocalize()
    {
        // With no key set, the label's current text becomes the key and is kept, so later
        // refreshes look up the original text, not the translation.
        if (string.IsNullOrEmpty(key))
        {
            UILabel lbl = GetComponent<UILabel>();
            if (lbl != null)
            {
                key = lbl.text;
            }
        }

        if (!string.IsNullOrEmpty(key) && BaseLocalize.GetLabel != null)
        {
            string str = BaseLocalize.GetLabel(key);
            if (!string.IsNullOrEmpty(str))
            {
                value = str;
            }
	    }
    }
}
