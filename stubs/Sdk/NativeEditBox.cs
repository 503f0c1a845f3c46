// Stand-in for the NativeEditBox plugin's component (a native text field over a UIInput): the type only, as UITransform looks it up.
using UnityEngine;

public class NativeEditBox : MonoBehaviour
{
}
