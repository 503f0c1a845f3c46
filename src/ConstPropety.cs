/*
 * Mirrors Const's runtime settings into inspector-visible fields: each time the component is
 * enabled, in edit mode too, it reruns Const.SetContent and copies the results across. The copy
 * goes one way, so editing these fields changes nothing in Const.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ConstPropety : MonoBehaviour
{
    public bool IS_RELEASE = false;

    public bool LOG_CLOSE = false;

    public bool WRITE_PROTOCOL = false;

    public bool IS_ASSETS_RELEASE = false;

    public bool IS_IPAD;

    public bool EDITOR_BG_IAP = false;

    public string CLIENT_VERSION;

    public string META_VERSION;

    public bool WITH_KOCHAVA = false;

    public bool WITH_GOOGLECONVERSION = false;

    private void OnEnable()
    {
        Const.SetContent();
        IS_RELEASE = Const.IS_RELEASE;
        LOG_CLOSE = Const.LOG_CLOSE;
        WRITE_PROTOCOL = Const.WRITE_PROTOCOL;
        IS_ASSETS_RELEASE = Const.IS_ASSETS_RELEASE;
        IS_IPAD = Const.IS_IPAD;

        EDITOR_BG_IAP = Const.EDITOR_BG_IAP;

        // Converted with the current culture, so a value of 1.5 may show as 1,5 on some systems.
        CLIENT_VERSION = Const.CLIENT_VERSION.ToString();
        META_VERSION = Const.META_VERSION;
        WITH_KOCHAVA = Const.WITH_KOCHAVA;
        WITH_GOOGLECONVERSION = Const.WITH_GOOGLECONVERSION;
    }
}
