// Stand-in for the Facebook SDK example's Facebook.Unity.Example.MenuBase: a menu component whose
// OnGUI runs GetGui; with no immediate-mode GUI input here, Button is never pressed.
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        protected virtual bool ShowBackButton() { return true; }

        protected abstract void GetGui();

        protected bool Button(string label) { return false; }

        protected void OnGUI() { GetGui(); }
    }
}
