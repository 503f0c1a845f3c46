/*
 * Component holding a single public sorting-order integer, with no behaviour.
 */
using UnityEngine;

public class ResetSortingOrder : MonoBehaviour {

    public int m_sortorder;
}
