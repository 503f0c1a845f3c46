/*
 * Wraps one Transform and exposes its NGUI widgets, colliders, renderers and panels as simple
 * properties. Most accessors fetch a component through Util.GetOneWidget, then do nothing or
 * return a default when none is found. The setters for depth, sorting layer, sorting order and
 * render queue reach components across the subtree, so one assignment affects every child. Child
 * lookups build a fresh wrapper each time, so several wrappers can share one transform.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITransform
{
	Transform m_trans;


	/// <summary>
	/// The wrapped transform may be null. IsNULL reports that, and only some members guard against
	/// it.
	/// </summary>
	public UITransform( Transform tran )
		{ m_trans = tran; }


	/// <summary>
	/// A null game object leaves m_trans null instead of throwing.
	/// </summary>
	public UITransform( GameObject obj )
	{
		if( obj != null )
			m_trans = obj.transform;
	}


	public bool IsNULL()
		{ return ( m_trans == null ); }


	public UITransform this[string name]
	{
		get
		{
			// Returns null rather than an empty wrapper when no child matches, unlike the name
			// indexer of TransContainer.
			Transform trans = Util.GetTrans( m_trans, name );
			if( trans != null )
				return new UITransform( trans );
			return null;
		}
	}


	public UITransform GetUITrans( string name )
	{
		Transform trans = Util.GetTrans( m_trans, name );
		if( trans != null )
			return new UITransform( trans );
		return null;
	}




	// widgets //

	public string text
	{
		get{ return UiUtil.GetLabel( m_trans ); }
		set{ UiUtil.SetLabel( m_trans, value ); }
	}


	public bool active
	{
		get
		{ 
			if( m_trans == null )
				return false;
			return m_trans.gameObject.activeSelf;
		}
		set{ Util.SetActive( m_trans, value ); }
	}
	/// <summary>
	/// Hides by zeroing the local scale instead of deactivating, so the object stays active.
	/// Showing activates it and restores the scale to one. The getter still reads activeSelf, so an
	/// object hidden this way reports true.
	/// </summary>
	public bool newActive
	{
		get{ 
			if( m_trans == null )
				return false;
			return m_trans.gameObject.activeSelf;
		}
		set
		{
			if(value)
			{
				Util.SetActive( m_trans, value );
				m_trans.localScale = Vector3.one;
			}
			else
			{
				m_trans.localScale = Vector3.zero;
			}
			 
		}
	}


	public bool selfActive
	{
		get
		{ 
			if( m_trans == null )
				return false;
			return m_trans.gameObject.activeSelf;
		}
		// Calls SetActive on the game object directly, unlike active, which goes through
		// Util.SetActive.
		set{ m_trans.gameObject.SetActive(value);}
	}

	public string icon
	{
		get
		{
			// Yields the name of the texture currently shown, or an empty string when there is no
			// UITexture or no texture is assigned.
			UITexture texture = Util.GetOneWidget<UITexture>( m_trans );
			if( texture != null && texture.mainTexture != null )
				return texture.mainTexture.name;
			return string.Empty;
		}
		set{ IconUtil.LoadIcon( m_trans, value ); }
	}


	public Texture texture
	{
		get
		{
			UITexture texture = Util.GetOneWidget<UITexture>( m_trans );
			if( texture != null )
				return texture.mainTexture;
			return null;
		}
		set{ UiUtil.SetTexture( transform, value ); }
	}
    public BoxCollider boxcollider
    {
        get
        {
            BoxCollider col = Util.GetOneWidget<BoxCollider>(m_trans);
            if (col != null)
                return col;
            return null;
        }
    }
    public MeshCollider meshcollider
    {
        get
        {
            MeshCollider col = Util.GetOneWidget<MeshCollider>(m_trans);
            if (col != null)
                return col;
            return null;
        }
    }
    public string sprite
	{

		set
		{
			// Const.IS_ART switches between loading the name through IconCtrl.LoadIcon and passing
			// it to UiUtil.SetSprite.
			if( Const.IS_ART )
				IconCtrl.LoadIcon( m_trans, value, false );
			else
				UiUtil.SetSprite( m_trans, value );
		}
	}

  

    public UnityEngine.Sprite unitySprite
    {

        get
        {
            UnityEngine.SpriteRenderer sp = Util.GetOneWidget<UnityEngine.SpriteRenderer>(m_trans);
            if (sp != null)
            {
                return sp.sprite;
            }
            return null;
            
        }

        set
        {
            UnityEngine.SpriteRenderer sp = Util.GetOneWidget<UnityEngine.SpriteRenderer>(m_trans);
            if (sp != null)
            {
                sp.sprite = value;
            }
          
        }
    }



    public float alpha
	{
		get
		{
			UIWidget widget = Util.GetOneWidget<UIWidget>( m_trans );
			if( widget != null )
				return widget.alpha;
			// A missing widget reads as fully transparent (0).
			return 0.0f;
		}
		set{
			UIWidget widget = Util.GetOneWidget<UIWidget>( m_trans );
			if( widget != null )
				widget.alpha = value; }
	}

	public float limit_tex_size
	{
		set
		{
			if( m_trans == null )
			{
				return;
			}
			// The same limit goes to UiUtil and, when present, to the DynamicLoadIcon on this
			// object.
			UiUtil.AdjustToMaxSize( m_trans, value );
			DynamicLoadIcon icon = Util.GetOneWidget<DynamicLoadIcon>( m_trans );
			if( icon != null )
				icon.SetIconLimitSize( value );
		}
	}

	public float limit_relative_size
	{
		set
		{
			if( m_trans == null )
			{
				return;
			}
			// As with limit_tex_size, the value goes both to UiUtil and to any DynamicLoadIcon.
			UiUtil.SetObjAdaptTexture( m_trans, value );
			DynamicLoadIcon icon = Util.GetOneWidget<DynamicLoadIcon>( m_trans );
			if( icon != null )
				icon.SetIconRelativeSize( value );
		}
	}



	public Vector2 tex_size
	{
		get
		{
			UIBasicSprite texture = Util.GetOneWidget<UIBasicSprite>( m_trans );
			if( texture != null )
				return new Vector2( texture.width, texture.height );
			return new Vector2();
		}
		set
		{
			UIBasicSprite texture = Util.GetOneWidget<UIBasicSprite>( m_trans );
			if( texture != null )
			{
				// The int casts truncate toward zero, so 10.9 becomes 10.
				texture.width = (int)value.x;
				texture.height = (int)value.y;
			}
		}
	}

	public Vector2 widget_size
	{
		get
		{
			UIWidget widget = Util.GetOneWidget<UIWidget>( m_trans );
			if( widget != null )
				return new Vector2( widget.width, widget.height );
			return new Vector2();
		}
		set
		{
			UIWidget widget = Util.GetOneWidget<UIWidget>( m_trans );
			if( widget != null )
			{
				widget.width = (int)value.x;
				widget.height = (int)value.y;
			}
		}
	}

	public bool tex_pixel_perfect
	{
		set{ 
			if( value == true )
			{
				UIBasicSprite texture = Util.GetOneWidget<UIBasicSprite>( m_trans );
				if( texture != null )
					texture.MakePixelPerfect();
			}
		}
	}

	public float tex_size_float
	{
		set
		{
			UIBasicSprite texture = Util.GetOneWidget<UIBasicSprite>( m_trans );
			if( texture != null )
			{
				// Size is derived from the texture's own pixels. For example, a value of 0.5 with
				// a 256x128 texture gives 128x64.
				texture.width = (int)(value*(texture.mainTexture.width));
				texture.height = (int)(value*(texture.mainTexture.height));
			}

		}

	}
	public Vector2 lb_size
	{
		get
		{
			UILabel label = Util.GetOneWidget<UILabel>( m_trans );
			if( label != null )
				return new Vector2( label.width, label.height );
			return new Vector2();
		}
		set
		{
			UILabel label = Util.GetOneWidget<UILabel>( m_trans );
			if( label != null )
			{
				label.width = (int)value.x;
				label.height = (int)value.y;
			}
		}
	}


	public int fnt_size
	{
		get
		{
			UILabel label = Util.GetOneWidget<UILabel>( m_trans );
			if( label != null )
			{
				return label.fontSize;
			}
			// With no UILabel the getter reports 16 rather than 0.
			return 16;
		}
		set
		{
			UILabel label = Util.GetOneWidget<UILabel>( m_trans );
			if( label != null )
			{
				label.fontSize = value;
			}
		}
	}


	public float sliderValue
	{
		get{ return UiUtil.GetSlider( m_trans ); }
		set{ UiUtil.SetSlider( m_trans, value ); }
	}

	public int sliderStep
	{
		set
		{
			UISlider slider = Util.GetOneWidget<UISlider>( m_trans );
			if( slider != null )
			{
				slider.numberOfSteps = value;
			}
		}
	}

	public EventDelegate.Callback inputCallBack
	{
		set
		{
			UIInput input = Util.GetOneWidget<UIInput>( m_trans );
			if( input != null )
			{
				// EventDelegate.Set replaces existing submit handlers. inputChange and inputCancel
				// use Add instead and keep earlier handlers, so assigning those twice runs both
				// callbacks.
				EventDelegate.Set( input.onSubmit, value );
			}
		}
	}

	public EventDelegate.Callback touchCallBack
	{
		set
		{
			UIInput input = Util.GetOneWidget<UIInput>( m_trans );
			if( input != null )
			{
				EventDelegate.Set( input.onTouch, value );
			}
		}
	}
	public EventDelegate.Callback inputChange
	{
		set
		{
			UIInput input = Util.GetOneWidget<UIInput>( m_trans );
			if( input != null )
			{
				EventDelegate.Add( input.onChange, value );
			}
		}
	}
	public EventDelegate.Callback inputCancel
	{
		set
		{
			UIInput input = Util.GetOneWidget<UIInput>( m_trans );
			if( input != null )
			{
				EventDelegate.Add( input.onCancel, value );
			}
		}
	}


	public EventDelegate.Callback sliderCallBack
	{
		set
		{
			UISlider slider = Util.GetOneWidget<UISlider>( m_trans );
			if( slider != null )
			{
				EventDelegate.Set( slider.onChange, value );
			}
		}
	}


	public EventDelegate.Callback tweenFinished
	{
		set
		{
			// Only a TweenColor is looked at, so other tween components on the object get no
			// callback.
			TweenColor tween = Util.GetOneWidget<TweenColor>( m_trans );
			if( tween != null )
				tween.SetOnFinished( value );
		}
	}




	// property //

	public Transform parent
	{ 
		get{ return m_trans.parent; }
		set{
			// Reparenting goes through UiUtil.SetParent rather than Transform.SetParent.
			UiUtil.SetParent( m_trans, value );
		}
	}


	public Transform transform
		{ get{ return m_trans; } }


	public GameObject gameObject
		{ get{ return m_trans.gameObject; } }




	/// CAMERA VIEW ///

	public Camera sourceCamera
	{ 
		get
		{
			UIViewport viewport = m_trans.GetComponent<UIViewport>();
			if( viewport != null )
				return viewport.sourceCamera;
			return null;
		}
		set
		{
			UIViewport viewport = m_trans.GetComponent<UIViewport>();
			if( viewport != null )
				viewport.sourceCamera = value;
		}
	}


	public UIDraggableCamera draggableCamera
	{ 
		get
		{
			UIDraggableCamera draggable = m_trans.GetComponent<UIDraggableCamera>();
			return draggable;
		}
	}


	public Color color
	{
		get
		{
			return UiUtil.GetColor( transform );
		}
		set
		{ 
			UiUtil.SetColor( transform, value );
		}
	}

	public LabelStyle labelStyle
	{
		get
		{
			return UiUtil.GetLabelStyle( transform );
		}
		set
		{ 
			UiUtil.SetLabelStyle( transform, value );
		}
	}




	// sprite renderer //

	public Color spriteRendercolor
	{
		get
		{
			SpriteRenderer sr = Util.GetOneWidget<SpriteRenderer>( m_trans );
			if( sr != null )
			{
				return sr.color;
			}
			return Color.white;
		}
		set
		{ 
			SpriteRenderer sr = Util.GetOneWidget<SpriteRenderer>( m_trans );
			if( sr != null )
			{
				sr.color = value;
			}
		}
	}

	public int depth
	{
		get
		{
			UIWidget widget = Util.GetOneWidget<UIWidget>( m_trans );
			if( widget == null )
				return 0;
			return widget.depth;
		}
		set
		{
			// The getter reads one widget, but the setter writes every UIWidget collected under
			// the transform and then passes the same value to sortingOrder. For example, setting
			// depth 5 gives each widget depth 5 and calls Util.AdjustSortingOrder with 5.
			List<UIWidget> list = new List<UIWidget>();
			Util.GetAllWidget<UIWidget>( m_trans, ref list );
			for( int i = 0; i < list.Count; ++i )
			{
				list[ i ].depth = value;
			}

			sortingOrder = value;
		}
	}

	public MyUIAnimation my_animation
	{
		get
		{
			MyUIAnimation anim = Util.GetOneWidget<MyUIAnimation>( m_trans );
			return anim;
		}
	}

	public int layer
	{
		get
		{
			return m_trans.gameObject.layer;
		}
		set
		{ 
			Util.SetLayer( m_trans.gameObject, value );
		}
	}

	public float fillAmount
	{
		set
		{ 
			// Const.IS_ART picks UITexture or UISprite. Only the component on this object is
			// checked, not its children, and a missing one logs an error.
			if(Const.IS_ART == true)
			{
				UITexture texture = transform.gameObject.GetComponent<UITexture>();
				if( texture != null )
				{
					texture.fillAmount = value;
				}
				else 
				{
					Debug.LogError("wrong");
				}
			}
			else
			{
				UISprite sprite = transform.gameObject.GetComponent<UISprite>();
				if( sprite != null )
				{
					sprite.fillAmount = value;
				}
				else 
				{
					Debug.LogError("wrong");
				}
			}

		}
	}


	public bool clickable
	{
		get
		{
			BoxCollider col = Util.GetOneWidget<BoxCollider>(m_trans);
			// True only when a BoxCollider exists and is enabled.
			return col != null && col.enabled;
		}
		set
		{ 
			UiUtil.SetClickable( m_trans, value );
		}
	}
	public bool self_clickable
	{
		get
		{
			// Reads the same collider as clickable; only the setter differs.
			BoxCollider col = Util.GetOneWidget<BoxCollider>(m_trans);
			return col != null && col.enabled;
		}
		set
		{ 
			UiUtil.SetSelfClickable( m_trans, value );
		}
	}

	public UIPanel panel
	{
		get
		{
			UIPanel panel = Util.GetOneWidget<UIPanel>(m_trans);
			return panel;
		}
	}

	public NativeEditBox nativeEdit
	{
		get
		{
			NativeEditBox edit = Util.GetOneWidget<NativeEditBox>(m_trans);
			return edit;
		}
	}






	public void MakePixelPerfect()
	{
		if( m_trans == null )
			return;
		UIWidget widget = Util.GetOneWidget<UIWidget>( m_trans );
		// Widgets with no texture, or with the texture name excluded here, keep their current
		// size. A DynamicLoadIcon is told separately.
		if( widget != null && widget.mainTexture != null && widget.mainTexture.name != "1000-1" )
		{
			widget.MakePixelPerfect();
		}
		DynamicLoadIcon icon = Util.GetOneWidget<DynamicLoadIcon>( m_trans );
		if( icon != null )
		{
			icon.SetPixelPerfect();
		}
	}

	public void Reset()
	{
		// Restores local scale to one and position and rotation to zero, then copies the parent's
		// layer when there is a parent.
		m_trans.localScale = Vector3.one;
		m_trans.localPosition = Vector3.zero;
		m_trans.localEulerAngles = Vector3.zero;
		if( m_trans.parent != null )
			Util.SetLayer( m_trans.gameObject, m_trans.parent.gameObject.layer );
	}


    public UIInput input
    {
        get
        {
            UIInput temp =Util.GetOneWidget<UIInput>(m_trans);
            if(temp!=null)
            {
                return temp;
            }
            return null;

        }
    }


    public void SetButton()
    {
        // GetComponentInParent checks this object first, then its ancestors.
        ButtonGroupGameobject button_group = m_trans.gameObject.GetComponentInParent<ButtonGroupGameobject>();
        button_group.ClickOnObject(m_trans);
    }
	public void SetTab()
	{
		TabGroupGameobject tab = m_trans.gameObject.GetComponentInParent<TabGroupGameobject>();
		if(tab!=null)
		{
			tab.SetTab(m_trans);
            
		}
	}

    public void PlayTween(bool dir=true, EventDelegate.Callback callback=null)
    {
        UIPlayTween play = Util.GetOneWidget<UIPlayTween>(m_trans);
        play.Play(dir);
        // The finish handler is set after Play starts and replaces any earlier onFinished
        // handlers.
        EventDelegate.Set(play.onFinished, callback);
    }

	/// <summary>
	/// Private and used by the sortingLayerID setter. The getter reads one panel, while the setter
	/// writes every UIPanel in the children, inactive ones included.
	/// </summary>
	int NGUISortingLayerID
	{
		get
		{
			UIPanel panel = Util.GetOneWidget<UIPanel>( m_trans );
			if( panel == null )
				return 0;
			return panel.sortingLayerId;
		}
		set
		{
			UIPanel[] panels = m_trans.GetComponentsInChildren<UIPanel>( true );
			for( int i = 0, max_i = panels.Length; i < max_i; ++i )
			{
				panels[ i ].sortingLayerId = value;
			}
		}
	}

	int NGUISortOrder
	{
		get
		{
			UIPanel panel = Util.GetOneWidget<UIPanel>( m_trans );
			if( panel == null )
				return 0;
			return panel.sortingOrder;
		}
		set
		{
			UIPanel[] panels = m_trans.GetComponentsInChildren<UIPanel>( true );
			for( int i = 0, max_i = panels.Length; i < max_i; ++i )
			{
				panels[ i ].sortingOrder = value;
			}
		}
	}
	public int widgetOffsetOrder
	{
		get
		{
			WidgetOffsetOrder order = Util.GetOneWidget<WidgetOffsetOrder>(m_trans);
			return order.offset;
		}
		set
		{
			// Every WidgetOffsetOrder in the children, inactive ones included, gets the offset,
			// and UpdateOffset runs right after each assignment.
			WidgetOffsetOrder[] orders = m_trans.GetComponentsInChildren<WidgetOffsetOrder>(true);
			for (int i = 0, max_i = orders.Length; i < max_i; ++i)
			{
				orders[i].offset = value;
				orders[i].UpdateOffset();
			}
		}
	}

	public int sortingOrder
	{
		get
		{
			Renderer render = Util.GetOneWidget<Renderer>( m_trans );
			if( render == null )
				return 0;
			return render.sortingOrder;
		}
		set
		{
			// Sorting order is applied through Util.AdjustSortingOrder rather than written to each
			// renderer here.
			Util.AdjustSortingOrder(m_trans, value);
		}
	}

	public int sortingLayerID
	{
		get
		{
			Renderer render = Util.GetOneWidget<Renderer>( m_trans );
			if( render == null )
				return 0;
			return render.sortingLayerID;
		}
		set
		{
			// Renderers in inactive children are included because of the true argument.
			Renderer[] renderers = m_trans.GetComponentsInChildren<Renderer>( true );
			for( int i = 0, max_i = renderers.Length; i < max_i; ++i )
			{
				renderers[ i ].sortingLayerID = value;
			}
			// After the renderers, the same layer goes to every UIPanel, so NGUI panels and plain
			// renderers end up on one sorting layer.
			NGUISortingLayerID = value;
		}
	}




	public int renderQueue
	{
		get
		{
			Renderer render = Util.GetOneWidget<Renderer>( m_trans );
			if( render == null )
				return 0;
			// In Unity, Renderer.material creates a per-renderer material instance, so the queue
			// is read and written per renderer rather than on the shared material.
			return render.material.renderQueue;
		}
		set
		{
			List<Renderer> list = new List<Renderer>();
			Util.GetAllWidget<Renderer>( m_trans, ref list );
			for( int i = 0; i < list.Count; ++i )
			{
				list[ i ].material.renderQueue = value;
			}
		}
	}


	public float rewardSize
	{
		set
		{
			if( m_trans != null )
			{
				// Scale is the value divided by 120. For example, 60 gives a local scale of (0.5,
				// 0.5, 0.5) and 120 gives one.
				m_trans.localScale = Vector3.one * value / 120.0f;
			}
		}
	}

	public void addDragCamera( CameraView camera_view )
	{
		Transform trans = m_trans;
		// Reuses an existing UIDragCamera or adds one, then points it at the camera view's current
		// draggable camera.
		UIDragCamera drag_camera = trans.GetComponent<UIDragCamera>();
		if( drag_camera == null )
			drag_camera = trans.gameObject.AddComponent<UIDragCamera>();
		drag_camera.draggableCamera = camera_view.cur_dragable_camera_sp;
	}

}
