using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Controller of a C# window, on the window root beside its WindowBaseView. Each action_x hands
/// its parameters to the view through RenderView, which runs the paired view_x (action_open ->
/// view_open, action_close -> view_close, action_ok_btn -> view_ok_btn).
/// </summary>
public class WindowBaseCtl : BaseController
{
	public Transform m_trans;
	WindowBaseView m_view;
	bool m_is_view_init = false;

	void Awake()
	{
		m_trans = transform;
		m_view = GetComponent<WindowBaseView>();
	}

	/// <summary>
	/// Initialises the view on the first open and gives the window camera the view's depth when the
	/// window has a ViewBase.
	/// </summary>
	public virtual IEnumerator action_open( Hashtable hash_param )
	{
		if ( !m_is_view_init )
		{
			m_is_view_init = true;
			m_view.view_init( hash_param );
		}
		ViewBase view_base = GetComponent<ViewBase>();
		if ( view_base != null )
		{
			view_base.SetCameraDepth( m_view.window_depth );
		}
		yield break;
	}

	public virtual IEnumerator action_close( Hashtable hash_param )
	{
		RenderView( hash_param );
		yield break;
	}

	/// <summary>
	/// Sets the value, replacing one already there.
	/// </summary>
	public void AddParam( Hashtable hash_param, string key, object value )
	{
		hash_param[ key ] = value;
	}

	/// <summary>
	/// Runs the view method paired with the running action, with the same parameters; as a
	/// coroutine on the view when it returns one.
	/// </summary>
	public void RenderView( Hashtable hash_param )
	{
		string name = "view_" + m_action.Substring( m_action.IndexOf( '_' ) + 1 );
		MethodInfo mtd = m_view.GetType().GetMethod( name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
		                                             null, new System.Type[] { typeof( Hashtable ) }, null );
		if ( mtd == null )
		{
			Debuger.LogError( "[RenderView] no " + name + " in " + m_view.GetType() );
			return;
		}
		IEnumerator routine = mtd.Invoke( m_view, new object[] { hash_param } ) as IEnumerator;
		if ( routine != null )
		{
			m_view.StartCoroutine( routine );
		}
	}
}
