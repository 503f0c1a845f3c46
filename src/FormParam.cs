/*
 * Component that gives one form field's key, the GameObject's name, and its value, taken from a
 * UIInput on the same object if one is present and otherwise from the label text via
 * UiUtil.GetLabel.
 */
using UnityEngine;

public class FormParam : MonoBehaviour
{

    Transform m_trans;


    public string ParamValue()
    {
        // The transform is cached on first use by either method.
        if (m_trans == null)
        {
            m_trans = transform;
        }
        UIInput ipts = m_trans.GetComponent<UIInput>();
        if (ipts != null)
        {
            return ipts.value;
        }
        else
        {
            string value = UiUtil.GetLabel(m_trans);
            return value;
        }

    }

    public string ParamKey()
    {
        if (m_trans == null)
        {
            m_trans = transform;
        }
        return m_trans.name;
    }

}
