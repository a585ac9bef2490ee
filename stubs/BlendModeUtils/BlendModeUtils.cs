// Stand-in for the BlendModeUtils helper: switches a Standard-shader material between opaque and fade rendering.
using UnityEngine;

/// <summary>Sets a material's _Mode, blend factors, depth writing, keywords and render queue as the Standard shader's inspector does.</summary>
public static class BlendModeUtils
{
    /// <summary>The Standard shader's _Mode values.</summary>
    public enum Mode
    {
        Opaque = 0,
        Fade = 2,
    }

    public static void SetBlendMode(this Material material, Mode mode)
    {
        var fade = mode == Mode.Fade;
        material.SetFloat("_Mode", (float)mode);
        material.SetOverrideTag("RenderType", fade ? "Transparent" : "");
        material.SetInt("_SrcBlend", fade ? 5 : 1); // BlendMode.SrcAlpha : One
        material.SetInt("_DstBlend", fade ? 10 : 0); // BlendMode.OneMinusSrcAlpha : Zero
        material.SetInt("_ZWrite", fade ? 0 : 1);
        material.DisableKeyword("_ALPHATEST_ON");
        if (fade) material.EnableKeyword("_ALPHABLEND_ON");
        else material.DisableKeyword("_ALPHABLEND_ON");
        material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
        material.renderQueue = fade ? 3000 : -1; // RenderQueue.Transparent : the shader's own
    }
}
