/*
 * Swaps the shader on the first mesh renderer found under a Transform for one loaded from
 * Resources, a skinned renderer for the model and a plain one for the fence. Each returns true
 * only when a renderer was found.
 */
using UnityEngine;

public class ShaderUtil
{
    static public bool FixDragonModel(Transform trans)
    {
        bool result = false ;
        if(trans != null)
        {           
            Shader shader = Resources.Load<Shader>("Shader/Dragon-shader/sam-Dragon-meterials05");
            SkinnedMeshRenderer skinmesh = trans.GetComponentInChildren<SkinnedMeshRenderer>();            
            if(skinmesh != null)
            {                
                // sharedMaterial changes the material asset itself, so every renderer using it
                // gets the shader; a failed load is not checked and assigns null.
                skinmesh.sharedMaterial.shader = shader;
                result = true;
            }            
        }
        return result;
    }

    static public bool FixDragonFence(Transform trans)
    { 
        bool result = false ;
        if(trans != null)
        {
            Shader shader = Resources.Load<Shader>("Shader/Dragon-shader/sam-Dragon-scene01");
            MeshRenderer skinmesh = trans.GetComponentInChildren<MeshRenderer>();            
            if(skinmesh != null)
            {         
                skinmesh.sharedMaterial.shader = shader;
                result = true;
            }            
        }
        return result;
    }
}
