/*
 * Passes one renderer the matrices of its own shadow plane so that its planar shadow falls on that
 * plane. It does this through a MaterialPropertyBlock, leaving the shared material unchanged. The
 * block is rewritten on Start, OnEnable and every Update, so moving the plane takes effect at
 * once, even in edit mode. When no plane is assigned, or on disable or destroy, the block is
 * emptied and GlobalPlanarShadowReceiver refreshes the global values.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class CustomPlanarShadowCaster : MonoBehaviour
{
	public Transform receiveShadowPlanar; //平面阴影货物在这个Transform对应的平面上

    private Renderer rd;
    /// <summary>
    /// The Renderer is fetched with GetComponent on first use and cached, so calls that run before
    /// Start still find it.
    /// </summary>
    public Renderer Rd
    {
        get
        {
            if (null == rd)
            {
                rd = GetComponent<Renderer>();
            }
            return rd;
        }
        private set
        {
            rd = value;
        }
    }

    //开始
    void Start ()
	{
        SetPropertyBlock();
    }
    private void OnDestroy()
    {
        ClearPropertyBlock();
    }
    //激活
    void OnEnable ()
	{
        SetPropertyBlock();
    }
    //禁用
    void OnDisable()
    {
        ClearPropertyBlock();
    }
    void ClearPropertyBlock()
    {
        MaterialPropertyBlock properyBlock = new MaterialPropertyBlock();
        // The existing block is read first so that only these two matrices change and other
        // per-renderer values stay.
        Rd.GetPropertyBlock(properyBlock);
        properyBlock.Clear();
        //设置物体的属性
        Rd.SetPropertyBlock(properyBlock);
        // Instance finds a receiver in the scene or creates one, so this call can add a new
        // GameObject.
        GlobalPlanarShadowReceiver.Instance.SetGlobalPlanarShadowParams();
    }
    //设置属性
    void SetPropertyBlock()
    {//传参数到阴影着色器上
        if (null != receiveShadowPlanar)
        {
            MaterialPropertyBlock properyBlock = new MaterialPropertyBlock();
            Rd.GetPropertyBlock(properyBlock);

            //传递平面的世界坐标与本地坐标转换矩阵 用于和光照方向共同计算阴影的位置在平面坐标系中的位置以及将平面坐标系中的阴影投射模型的顶点变换到世界坐标系中
            properyBlock.SetMatrix("_World2Ground", receiveShadowPlanar.worldToLocalMatrix);
            properyBlock.SetMatrix("_Ground2World", receiveShadowPlanar.localToWorldMatrix);

            //设置物体的属性
            Rd.SetPropertyBlock(properyBlock);
        }
        else
        {
            // Without a plane the block is emptied every frame, so the renderer uses only the
            // global plane.
            ClearPropertyBlock();
        }
    
    }	
	// Update is called once per frame
	void Update ()
	{
        SetPropertyBlock();
	}
}
