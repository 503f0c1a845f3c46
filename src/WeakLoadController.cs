/*
 * Stands in for a hidden button. The assigned button is hidden, and when it shows again, a
 * UIButton with the same bracket-free name within 0.01 of its saved position is taken as its
 * replacement, hidden and followed. Without a replacement this object destroys itself. Disabling
 * also destroys it, and destruction shows the tracked button again.
 */
using UnityEngine;

public class WeakLoadController : MonoBehaviour
{
    private Transform mButton;
    private string mButtonName;
    private Vector3 mButtonPosition;

    public Transform button
    {
        get { return mButton; }
        set
        {
            mButton = value;
            mButtonName = RemoveParamList(mButton.name);
            mButtonPosition = mButton.position;

            LYUI.SetActive(false, mButton);
        }
    }

    void LateUpdate()
    {
        if (LYUI.GetActive(mButton))
        {
            var buttonInstance = FindReplacedButton();
            if (buttonInstance != null)
            {
                this.transform.position = buttonInstance.transform.position;
                LYUI.SetActive(false, buttonInstance.transform);
                mButton = buttonInstance.transform;
            }
            else
            {
                GameObject.Destroy(gameObject);
            }
        }
    }

    void OnDisable()
    {
        GameObject.Destroy(gameObject);
    }

    void OnDestroy()
    {
        LYUI.SetActive(true, mButton);
    }

    Transform FindReplacedButton()
    {
        var buttonList = GameObject.FindObjectsOfType<UIButton>();
        foreach (var button in buttonList)
        {
            if (mButtonName.Equals(RemoveParamList(button.transform.name)))
            {
                if (VectorEqual(mButtonPosition, button.transform.position))
                {
                    return button.transform;
                }
            }
        }

        return null;
    }

    string RemoveParamList(string name)
    {
        // Cuts from the first '[' to the last ']', so "ok_btn[2]" becomes "ok_btn"; names with no
        // ']' stay as they are.
        int index_left = name.IndexOf('[');
        int index_right = name.LastIndexOf(']');
        if (index_right > index_left)
            name = name.Remove(index_left, index_right - index_left + 1);
        return name;
    }

    bool VectorEqual(Vector3 a, Vector3 b)
    {
        // Each axis must agree within 0.01 world units.
        return Mathf.Abs(a.x - b.x) <= 0.01f && Mathf.Abs(a.y - b.y) <= 0.01f && Mathf.Abs(a.z - b.z) <= 0.01f;
    }
}
