/*
 * Drives the look of the battle field's edge and shadow materials from inspector-editable
 * settings. Awake preloads one shader per ShaderPattern and shows the root objects for the current
 * flip patterns. Start then polls each setting every frame and reapplies shader, texture, colour
 * or flip only when the value changes. Update ping-pongs the edge colour's alpha between
 * MinFieldAlpha and MaxFieldAlpha, and the colour watcher pushes that into the materials.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;

public class FieldEffectController : MonoBehaviour {
    [SerializeField]
    private Material[] FieldMaterial;
    [SerializeField]
    private Material FieldShadowMaterial;
    [SerializeField]
    public GameObject FieldShadow;

    [SerializeField]
    public float MinFieldAlpha;
    [SerializeField]
    public float MaxFieldAlpha;

    [SerializeField, Range(0.0001f,10f)]
    public float timeOut;

    public int FiledType = 0;
    public int FiledShadowType = 0;

    public Texture2D[] FiledTextures;

    public string[] FiledTextureName;

    private float time;

    [SerializeField]
    private string colorName = "_MainColor";
    [SerializeField]
    private string textureName = "_MainTex";
    [SerializeField]
    private string shadowtextureName = "_MainTex";

    [HideInInspector]
    public string[] ShaderPatternStrings = new string[] {"アルファブレンド(透過追加)", "加算(より暗く)", "乗算(より暗く)"};

    public ShaderPattern EdgeShaderPattern;

    public enum ShaderPattern {
        AlphaBlend,
        Additive,
        Multiply
    }

    /// <summary>
    /// Maps each pattern to its shader's colour and texture property names. An empty ColorName
    /// means that shader gets no colour set.
    /// </summary>
    private Dictionary<ShaderPattern, ShaderData> shadaDatas = new Dictionary<ShaderPattern, ShaderData>() {
                { ShaderPattern.AlphaBlend, new ShaderData() { ColorName = "_Color", TextureName = "_MainTex" } },
                { ShaderPattern.Additive, new ShaderData() { ColorName = "_TintColor", TextureName = "_MainTex" } },
                { ShaderPattern.Multiply, new ShaderData() { ColorName = string.Empty, TextureName = "_MainTex" } },
            };

    public ShaderPattern ShadowShaderPattern;

    private class ShaderData {
        public string ColorName;
        public string TextureName;
    }

    /// <summary>
    /// Direction of the alpha ping-pong: 1 while rising, -1 while falling.
    /// </summary>
    private float vec = 1f;

    public Color EdgeColor = Color.white;
    public Color ShadowColor = Color.white;

    [HideInInspector]
    public string[] FlipTypeStrings = new string[] {"水平", "垂直", "移動"};

    public enum FlipTypeEnum {
        Horizontal,
        Vertical,
        Thatway
    }

    public FlipTypeEnum FieldFlipPattern;
    public FlipTypeEnum ShadowFlipPattern;

    [SerializeField]
    public GameObject[] FieldRootObjects;
    [SerializeField]
    public GameObject[] ShadowRootObjects;

    private List<Shader> preloadShaders = new List<Shader>();

    private void Awake() {
        // Enum.GetNames lists members in value order, so preloadShaders[i] holds the shader for
        // the pattern with value i. Each name needs a material under Resources/Material.
        var patrn = Enum.GetNames(typeof (ShaderPattern));
        foreach (var str in patrn) {
            preloadShaders.Add(Resources.Load<Material>(string.Format("Material/{0}", str)).shader);
        }
        ChangeFieldFlipPattern(FieldFlipPattern);
        ChangeShadowFlipPattern(ShadowFlipPattern);
    }

    private void Start() {
        // DistinctUntilChanged passes the first frame's value, so each watcher also applies the
        // initial setting once.
        this.UpdateAsObservable().Select(_ => EdgeShaderPattern).DistinctUntilChanged().Subscribe(x => {
            var shader = preloadShaders[(int)x];
            foreach (var material in FieldMaterial) {
                material.shader = shader;
            }
            // After the shader swap, the texture is reapplied through the texture name of the new
            // pattern.
            SetFieldType(FiledType);
        });

        this.UpdateAsObservable().Select(_ => ShadowShaderPattern).DistinctUntilChanged().Subscribe(x => {
            var shader = preloadShaders[(int)x];
            FieldShadowMaterial.shader = shader;
            SetShadowFieldType(FiledShadowType);
            // The new shader's colour property takes the chosen shadow colour.
            if (!string.IsNullOrEmpty(shadaDatas[x].ColorName)) {
                FieldShadowMaterial.SetColor(shadaDatas[x].ColorName, ShadowColor);
            }
        });

        // Because Update changes EdgeColor.a each frame, this watcher fires on almost every frame
        // and writes the animated colour to all field materials.
        this.UpdateAsObservable().Select(_ => EdgeColor).DistinctUntilChanged().Subscribe(x => {
            var pattern = shadaDatas[EdgeShaderPattern];
            if (!string.IsNullOrEmpty(pattern.ColorName)) {
                foreach (var material in FieldMaterial) {
                    material.SetColor(pattern.ColorName, x);
                }
            }
        });
        this.UpdateAsObservable().Select(_ => ShadowColor).DistinctUntilChanged().Subscribe(x => {
            var pattern = shadaDatas[ShadowShaderPattern];
            if (!string.IsNullOrEmpty(pattern.ColorName)) {
                FieldShadowMaterial.SetColor(pattern.ColorName, x);
            }
        });

        SetFieldType(FiledType);
        SetShadowFieldType(FiledShadowType);
        this.UpdateAsObservable().Select( _ => FieldFlipPattern).DistinctUntilChanged().Subscribe(x => {
            ChangeFieldFlipPattern(x);
        });

        this.UpdateAsObservable().Select(_ => ShadowFlipPattern).DistinctUntilChanged().Subscribe(x => {
            ChangeShadowFlipPattern(x);
        });
    }

    private void Update() {
        // Example: with timeOut 2, MinFieldAlpha 0.2 and MaxFieldAlpha 1, time 0.5 gives nTime
        // 0.25 and alpha 0.4. Reaching 2 reverses vec, and dropping below 0 restores it.
        time += Time.deltaTime*vec;
        if (time < 0) {
            time = 0f;
            vec = 1f;
        } else if (time >= timeOut) {
            time = timeOut;
            vec = -1f;
        }

        var nTime = time/timeOut;
        var per = MaxFieldAlpha - MinFieldAlpha;
        EdgeColor.a = MinFieldAlpha + nTime*per;
    }

    public void SetFieldType(int id) {
        var currentPattern = shadaDatas[EdgeShaderPattern];
        // Only FieldMaterial[0] receives the texture. id indexes FiledTextures directly, so it
        // must lie within that array.
        FieldMaterial[0].SetTexture(currentPattern.TextureName, FiledTextures[id]);
        FiledType = id;
    }

    public void SetShadowFieldType(int id) {
        var currentPattern = shadaDatas[ShadowShaderPattern];
        // Takes its texture from the same FiledTextures array as the edge.
        FieldShadowMaterial.SetTexture(currentPattern.TextureName, FiledTextures[id]);
        FiledShadowType = id;
    }

    private void ChangeFieldFlipPattern(FlipTypeEnum flip) {
        // Deactivates every root, then activates the one at the flip value's index.
        // FieldRootObjects therefore needs an entry for each of the three FlipTypeEnum members.
        foreach (GameObject o in FieldRootObjects) {
            o.SetActive(false);
        }
        FieldRootObjects[(int) flip].SetActive(true);
    }

    private void ChangeShadowFlipPattern(FlipTypeEnum flip) {
        // The same rule holds for ShadowRootObjects.
        foreach (GameObject o in ShadowRootObjects) {
            o.SetActive(false);
        }
        ShadowRootObjects[(int)flip].SetActive(true);
    }
}
