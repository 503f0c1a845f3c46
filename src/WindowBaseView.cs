using System.Collections;
using UnityEngine;

/// <summary>
/// View of a C# window, on the window root; its controller (WindowBaseCtl) calls view_init once,
/// then the view_x method paired with each action.
/// </summary>
public class WindowBaseView : MonoBehaviour
{
	public Transform m_trans;
	public TransContainer m_ui_container;
	/// <summary>
	/// Camera depth of the window; 0 lets UICameraManeger stack it above the open windows.
	/// </summary>
	public int window_depth = 0;

	void Awake()
	{
		m_trans = transform;
		m_ui_container = new TransContainer( m_trans );
	}

	public virtual void view_init( Hashtable map )
	{
	}

	public virtual IEnumerator view_open( Hashtable map )
	{
		Util.SetActive( m_trans, true );
		yield break;
	}

	public virtual IEnumerator view_close( Hashtable map )
	{
		Util.SetActive( m_trans, false );
		yield break;
	}

	/// <summary>
	/// Nodes in the window, itself and inactive ones included; the pool frees the biggest first.
	/// </summary>
	public int TotalNodeCount()
	{
		return GetComponentsInChildren<Transform>( true ).Length;
	}
}
