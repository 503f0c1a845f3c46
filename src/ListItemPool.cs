/*
 * Turns a list's existing children into templates. Init moves them to a hidden sibling root,
 * AddItem clones the template with a given name into the list, and ReturnItems destroys everything
 * in the list. Init must succeed first, or the other methods have no roots to work with.
 */
using UnityEngine;

public class ListItemPool {
    Transform m_tmp_root;
    Transform m_list_root;

    public void Init(Transform list_tran) {
        if (list_tran == null) {
            Debug.LogError("Empty tran!!!");
            return;
        }
        m_list_root = list_tran;

        // The template root is created beside the list, under the list's parent.
        GameObject obj = new GameObject();
        obj.name = list_tran.name + "_list_item_pool";
        obj.transform.parent = m_list_root.parent;
        m_tmp_root = obj.transform;

        // GetChild(0) is used each time because reparenting removes the child from the list.
        while (m_list_root.childCount > 0) {
            Transform t_tran = m_list_root.GetChild(0);
            t_tran.parent = m_tmp_root;
        }
        NGUITools.SetActive(m_tmp_root.gameObject, false);
    }

    public Transform AddItem(string name) {
        NGUITools.SetActive(m_tmp_root.gameObject, false);
        Transform obj = null;
        // Every template with a matching name is cloned into the list, and only the last clone is
        // returned. The clone starts inactive, so the caller must activate it. No match returns
        // null.
        for (int i = 0; i < m_tmp_root.childCount; i++) {
            Transform obj_model = m_tmp_root.GetChild(i);
            if (obj_model.name == name) {
                obj = GameObject.Instantiate(obj_model.gameObject).transform;
                obj.parent = m_list_root;
                obj.localScale = Vector3.one;
                obj.localEulerAngles = Vector3.zero;
                NGUITools.SetActive(obj.gameObject, false);
            }
        }
        return obj;
    }

    public void ReturnItems() {
        // DestroyImmediate removes the child at once, so childCount drops; with a deferred Destroy
        // the count would not change and this loop would not end.
        while (m_list_root.childCount > 0) {
            Transform t_tran = m_list_root.GetChild(0);
            GameObject.DestroyImmediate(t_tran.gameObject);
        }
    }
}
