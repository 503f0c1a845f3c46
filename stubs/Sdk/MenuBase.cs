// Stand-in for the Facebook SDK example's Facebook.Unity.Example.MenuBase: a menu component whose
// OnGUI runs GetGui. There is no pointer here: Press(label) stands in for a user's click, and Button(label)
// answers true once for it, in the next OnGUI pass.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        static readonly HashSet<string> s_pressed = new HashSet<string>();

        /// Stand-in only: a click on the button with this label.
        public static void Press(string label) { s_pressed.Add(label); }

        protected virtual bool ShowBackButton() { return true; }

        protected abstract void GetGui();

        protected bool Button(string label) { return s_pressed.Remove(label); }

        protected void OnGUI()
        {
            GetGui();
            s_pressed.Clear();
        }
    }
}
