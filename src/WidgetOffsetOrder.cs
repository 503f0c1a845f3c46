/*
 * Sets the depths of the listed widgets to consecutive values starting from offset, in array
 * order.
 */
using UnityEngine;
public class WidgetOffsetOrder : MonoBehaviour
{
    public int offset = 0;
    public UIWidget[] widgets = new UIWidget[0];
    public void UpdateOffset()
    {
        for (int i = 0, imax = widgets.Length; i < imax; ++i)
        {
            widgets[i].depth = offset + i;
        }
    }
}
