// Stand-in for NGUI's UIInput: a text field value shown in its label, with its event lists.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>This project's own additions: run when the field is pressed, and when editing is cancelled.</summary>
	public List<EventDelegate> onTouch = new List<EventDelegate>();
	public List<EventDelegate> onCancel = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	/// <summary>Setting a new value shows it (or the default text when empty) and runs onChange.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	public string defaultText { get { return mDefaultText; } set { mDefaultText = value; UpdateLabel(); } }

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}

	void OnPress(bool pressed)
	{
		if (pressed) EventDelegate.Execute(onTouch);
	}
}
