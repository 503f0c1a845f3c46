/*
 * Sets scene-wide shader values for planar shadows: the plane matrices from this object's
 * transform, the light, and the shadow color. They are set on Start and every Update, also in edit
 * mode. Instance finds an existing receiver, or creates one on a new GameObject, and keeps it in a
 * static field. Renderers that have CustomPlanarShadowCaster use their own plane matrices from a
 * property block in place of the global ones.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GlobalPlanarShadowReceiver : MonoBehaviour
{
    static GlobalPlanarShadowReceiver instance;
    /// <summary>
    /// The object is looked up only while the cached field is null, and then the result is kept.
    /// </summary>
    public static GlobalPlanarShadowReceiver Instance
    {
        get
        {
            if (null == instance)
            {
                instance = GameObject.FindObjectOfType<GlobalPlanarShadowReceiver>();
                if (null == instance)
                {
                    GameObject newGameObject = new GameObject();
                    // The instance ID is appended so that each created object gets a distinct
                    // name.
                    newGameObject.name = "GlobalPlanarShadowReceiver_" + newGameObject.GetInstanceID();
                    instance = newGameObject.AddComponent<GlobalPlanarShadowReceiver>();
                }
        

            }
            return instance;
        }
    }

    public enum LightType
    {
        Point,
        Direction,
    }

    public LightType m_lightType;
    public Transform m_shadowLight;
    /// <summary>
    /// The default is mid grey with half alpha.
    /// </summary>
    public Color m_shadowColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    void Start()
    {
        SetGlobalPlanarShadowParams();
    }

    public void SetGlobalPlanarShadowParams()
    {
        Shader.SetGlobalMatrix("_World2Ground", transform.worldToLocalMatrix);
        Shader.SetGlobalMatrix("_Ground2World", transform.localToWorldMatrix);
        SetShadowLight();
        Shader.SetGlobalColor("_ShadowColor", m_shadowColor);
    }

    void SetShadowLight()
    {
        // With no light transform, _ShadowLight is not written and keeps whatever value it last
        // had.
        if (null == m_shadowLight)
        {
            return;
        }
        if (m_lightType==LightType.Point)
        {
            // The w of 1 marks a position: the light's world position for a point light.
            Shader.SetGlobalVector("_ShadowLight", new Vector4(m_shadowLight.position.x, m_shadowLight.position.y, m_shadowLight.position.z, 1));
        }
        else if(m_lightType== LightType.Direction)
        {
            // The w of 0 marks a direction: the light's forward axis for a directional light.
            Shader.SetGlobalVector("_ShadowLight", new Vector4(m_shadowLight.forward.x, m_shadowLight.forward.y, m_shadowLight.forward.z, 0));
        }
    }
    void Update()
    {
        SetGlobalPlanarShadowParams();
    }




}
