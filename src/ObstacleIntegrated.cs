/*
 * Each frame switches the obstacle between two looks according to Global.isInvisibleOn. While the
 * flag is set, the collider is off and the material is vertex-lit, half transparent and uses the
 * alternate texture. Otherwise the collider is on again with the bumped diffuse shader and the
 * original texture.
 */
using System;
using UnityEngine;

[Serializable]
public class ObstacleIntegrated : MonoBehaviour
{
    private Collider thisCollider;
    private bool toggle;
    public Material material;
    public Texture texture;
    public Texture texureOriginal;

    void Start()
    {
        // Update relies on this cached collider, so Start has to run first.
        thisCollider = gameObject.collider;
    }
    void Update()
    {
        if(Global.isInvisibleOn)
        {
            thisCollider.enabled = false;
            material.shader = Shader.Find("Transparent/VertexLit");
            material.mainTexture = texture;
            Color c = material.color;
            // Colour channels run 0 to 1, so 0.5 gives half opacity.
            c.a = 0.5f;
            material.color = c;
        }
        else
        {
            thisCollider.enabled = true;
            material.shader = Shader.Find("Mobile/Bumped Diffuse");
            material.mainTexture = texureOriginal;
        }

    }
}
