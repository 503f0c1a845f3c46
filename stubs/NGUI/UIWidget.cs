// Stand-in for NGUI's UIWidget: a rectangle (size, pivot, depth, colour) placed by its transform.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected Color mColor = new Color(1f, 1f, 1f, 1f);

	public int width { get { return mWidth; } set { mWidth = value; OnResize(); } }
	public int height { get { return mHeight; } set { mHeight = value; OnResize(); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }

	/// <summary>Changing the pivot keeps the rectangle where it is: the transform moves to the new pivot point.</summary>
	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector2 before = pivotOffset;
			mPivot = value;
			Vector2 after = pivotOffset;
			Vector3 scale = transform.localScale;
			transform.localPosition += new Vector3((after.x - before.x) * mWidth * scale.x, (after.y - before.y) * mHeight * scale.y, 0f);
		}
	}

	/// <summary>Pivot as a fraction of the size: x 0 left .. 1 right, y 0 bottom .. 1 top.</summary>
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	public virtual Texture mainTexture { get { return null; } set { } }
	public virtual Vector4 border { get { return new Vector4(0f, 0f, 0f, 0f); } set { } }

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>Centre of the rectangle in the widget's own space.</summary>
	public Vector3 localCenter
	{
		get { Vector2 po = pivotOffset; return new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, 0f); }
	}

	/// <summary>Corners bottom-left, top-left, top-right, bottom-right in the widget's own space.</summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	/// <summary>Places the rectangle (x, y = bottom-left, in the parent's space) and resizes the widget to it.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		Vector3 pos = transform.localPosition;
		pos.x = x + width * po.x;
		pos.y = y + height * po.y;
		transform.localPosition = pos;
		mWidth = Mathf.RoundToInt(width);
		mHeight = Mathf.RoundToInt(height);
		OnResize();
	}

	/// <summary>Rounds the position to whole pixels; textured widgets also take their image's size.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.RoundToInt(pos.x);
		pos.y = Mathf.RoundToInt(pos.y);
		transform.localPosition = pos;
	}

	protected virtual void OnResize() { }
}
