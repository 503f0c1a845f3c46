/*
 * Wraps a root Transform and hands out UITransform wrappers for named descendants, transforms or
 * game objects. Names passed to Prepare are looked up under the root once and cached in m_hash.
 * Any other name is searched again under the root on every request.
 */
using UnityEngine;
using System.Collections;
using System;
public class TransContainer {

	/// ROOT ///
	
	Transform m_root;

	public TransContainer( Transform root )
	{
		// Init gets no names here, so nothing is cached until Prepare runs.
		Init( root );
	}


	void Init( Transform root, string[] need_names = null )
	{
		if( root == null )
			return;

		m_root = root;

		GetAllTrans( need_names );
	}

	/// public ///

	public void Prepare( string[] need_names = null )
	{
		GetAllTrans( need_names );
	}


	/// GET WIDGETS ///
	// WARNING : must use UITransForm //

	Hashtable m_hash = new Hashtable();

	void GetAllTrans( string[] need_names )
	{
		if( need_names == null )
			return ;
		Hashtable hash = new Hashtable();
		Util.GetAllTrans( m_root, need_names, ref hash );

		foreach( DictionaryEntry entry in hash )
		{
			UITransform trans = new UITransform( (Transform)entry.Value );
			// Hashtable.Add throws on a key that is already present, so preparing the same name
			// twice fails.
			m_hash.Add( entry.Key, trans );
		}
	}


	UITransform GetTrans( string name )
	{
		if( string.IsNullOrEmpty( name ) )
			return null;
		if( m_hash.Contains( name ) )
			return (UITransform)m_hash[ name ];
		else
		{
			// A name that is not cached is still wrapped, so the wrapper may hold a null
			// transform; check IsNULL.
			return new UITransform( Util.GetTrans( m_root, name ) );
		}
	}



	public UITransform this[ string name ] 
	{
		get 
		{
			UITransform obj = GetTrans( name );
			return obj;
		}
	}

	public UITransform this[ Transform t ] 
	{
		get 
		{
			if( t == null )
				return null;
			else
				return new UITransform(t);
		}
	}

	public UITransform this[ GameObject t ] 
	{
		get 
		{
			if( t == null )
				return null;
			else
				return new UITransform(t);
		}
	}

	public UITransform this[ object t ]
	{
		get
		{
			// The switch compares exact runtime type names, so a subclass or any other type falls
			// through to null.
			switch( t.GetType().ToString() )
			{
			case "UnityEngine.Transform":
				return this[ (Transform)t ];
			case "System.String":
				return this[ (string)t ];
			case "UnityEngine.GameObject":
				return this[ (GameObject)t ];
			}
			return null;
		}
	}

	public UITransform root
	{
		get{ return new UITransform( m_root ); }
	}

}
