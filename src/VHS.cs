/*
 * Passes each camera frame through a shader material fed with four tunable floats, a wrapping
 * timer and the source size. Four static fields mirror the inspector values: Start and OnValidate
 * copy the fields into them, and Update copies them back during play, so writing a static changes
 * every instance. If image effects are unsupported, the component disables itself and raises
 * NotSupport during play.
 */
using UnityEngine;
[AddComponentMenu("Filters/TV_NOISE")]
[ExecuteInEditMode]
public class TV_NOISE : MonoBehaviour
{
    public event UnityEngine.Events.UnityAction NotSupport;

    #region Variables
    public Shader SCShader;
    private float TimeX = 1.0f;
    private Vector4 ScreenResolution;
    private Material SCMaterial;
    [Range(1, 256)]
    public float Cryptage = 64;
    [Range(1, 100)]
    public float Parasite = 32;
    [Range(0f, 3)]
    public float Calibrage = 0;
    [Range(0, 1)]
    public float WhiteParasite = 1;

    public static float ChangeValue, ChangeValue2, ChangeValue3, ChangeValue4;
    #endregion

    #region Properties
    Material material
    {
        get
        {
            // The material is built on first use and hidden and unsaved; OnDisable destroys it, so
            // the next access builds a new one.
            if (SCMaterial == null)
            {
                SCMaterial = new Material(SCShader);
                SCMaterial.hideFlags = HideFlags.HideAndDontSave;
            }
            return SCMaterial;
        }
    }
    #endregion

    void Start()
    {
        ChangeValue = Cryptage;
        ChangeValue2 = Parasite;
        ChangeValue3 = Calibrage;
        ChangeValue4 = WhiteParasite;
        // This replaces any inspector-assigned shader; if the lookup finds nothing, frames are
        // copied unchanged.
        SCShader = Shader.Find("CameraFilterPack/TV_VHS");
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            if (Application.isPlaying) NotSupport?.Invoke();
            return;
        }
    }

    void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
    {
        if (SCShader != null)
        {
            TimeX += Time.deltaTime;
            // The timer wraps once it passes 100, so it stays bounded; for example, 100.02 becomes
            // 0.
            if (TimeX > 100) TimeX = 0;
            material.SetFloat("_TimeX", TimeX);

            material.SetFloat("_Value", Cryptage);
            material.SetFloat("_Value2", Parasite);
            material.SetFloat("_Value3", Calibrage);
            material.SetFloat("_Value4", WhiteParasite);
            material.SetVector("_ScreenResolution", new Vector4(sourceTexture.width, sourceTexture.height, 0.0f, 0.0f));
            Graphics.Blit(sourceTexture, destTexture, material);
        }
        else
        {
            Graphics.Blit(sourceTexture, destTexture);
        }
    }

    void OnValidate()
    {
        ChangeValue = Cryptage;
        ChangeValue2 = Parasite;
        ChangeValue3 = Calibrage;
        ChangeValue4 = WhiteParasite;
    }

    void Update()
    {
        if (Application.isPlaying)
        {
            // During play the statics win over the fields each frame, so an inspector edit sticks
            // only because OnValidate copies it into the statics first.
            Cryptage = ChangeValue;
            Parasite = ChangeValue2;
            Calibrage = ChangeValue3;
            WhiteParasite = ChangeValue4;
        }
    }

    void OnDisable()
    {
        if (SCMaterial)
        {
            DestroyImmediate(SCMaterial);
        }
    }
}
