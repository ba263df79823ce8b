using System.Collections.Generic;
using System;
using UnityEngine;
using Imagine.Mercury;

/// <summary>
/// Pulses the object's materials between two grey levels with an outline shader, and restores their
/// own shader and colour on Stop.
/// </summary>
public class MaterialPulser : MonoBehaviour, IMaterialPulser
{
    public float PulseTime = .3333f;
    public AnimationCurve AnimationEase = AnimationCurve.EaseInOut(0, 0, 1, 1);

    private List<MaterialInfo> _materials = new List<MaterialInfo>();
    private Shader _illumShader;
    private Shader _illumShaderWithNormal;

    private Color _illumBaseColor = new Color(0.4f, 0.4f, 0.4f, 1);
    private Color _illumBrightColor = new Color(0.6f, 0.6f, 0.6f, 1);


    private Color _toColor;
    private Color _fromColor;
    private Color _outlineColor;
    private float _outlineSize = 0;
    private float _timer;
    private bool _pulseIn;
    private bool _pulsing;

    /// <summary>
    /// Find all meshs of the game object and its children, if there is any,
    /// Find all materials of all the Renderer
    /// </summary>
    public void Awake()
        {
            //Find Selected Object Shaders
            _illumShader = Shader.Find("Custom/ColoredOutline");
            // Shader.Find returns null for shaders left out of the build. The error is logged, but
            // setup continues.
            _illumShaderWithNormal = Shader.Find("Custom/ColoredOutlineWithNormal");

            if (_illumShader == null ||
                _illumShaderWithNormal == null)
            {
                Debug.LogError("Could not find Selected Object Shaders!");
            }

            // Only mesh and skinned renderers are pulsed. Renderer.materials gives per-renderer
            // instances, so only this object changes.
            foreach (Renderer r in this.gameObject.GetComponentsInChildren<Renderer>())
            {
                if (r is MeshRenderer || r is SkinnedMeshRenderer)
                {
                    for (int x = 0; x < r.materials.Length; x++)
                    {
                        Material mat = r.materials[x];
                        // A material shared by several renderers is stored once, keeping one
                        // original shader and colour to restore.
                        if (_materials.Find(item => item.Material == mat) == null)
                        {
                            MaterialInfo _materialInfo = new MaterialInfo(mat, mat.shader, mat.color);
                            _materials.Add(_materialInfo);
                        }
                    }
                }
            }
        }


    /// <summary>
    /// If pulsing, change the color of each material lerpingly over time
    /// </summary>
    public void Update()
    {
        if (!_pulsing)
        {
            return;
        }
        _timer += Time.deltaTime;
        // Resets before the colour is evaluated, so the curve input stays between 0 and 1 and each
        // half-pulse lasts about PulseTime.
        if (_timer > PulseTime)
        {
            SwitchPulseDirection();
            _timer = 0;
        }

        for (int i = 0; i < _materials.Count; i++)
        {
            MaterialInfo matInf = _materials[i];
            matInf.Material.color = Color.Lerp(_fromColor, _toColor, AnimationEase.Evaluate(_timer / PulseTime));
        }
    }

    /// <summary>
    /// Set each material's outline color and thickness and set as pulsing
    /// </summary>
    public void Play()
    {
        _pulsing = true;
        for (int i = 0; i < _materials.Count; i++)
        {
            MaterialInfo matInf = _materials[i];
            // Materials with a normal map get the outline variant that keeps it.
            if (matInf.Material.HasProperty("_BumpMap"))
            {
                matInf.Material.shader = _illumShaderWithNormal;
            }
            else
            {
                matInf.Material.shader = _illumShader;
            }
            matInf.Material.color = _illumBaseColor;
            // The outline colour and size are copied at Play time, so set them before calling
            // Play.
            matInf.Material.SetColor("_OutlineColor", _outlineColor);
            matInf.Material.SetFloat("_OutlineThickness", _outlineSize);
            _toColor = _illumBrightColor;
            _fromColor = _illumBaseColor;
            _timer = 0;

           
        }
        if (_materials.Count > 0)
        {
            _materials[0].Material.color = Color.white;
        }
    }

    /// <summary>
    /// Destroy this component
    /// </summary>
    public void Destroy()
    {
        // Destroy(Object), so it removes this component and not the GameObject. OnDestroy then
        // restores the materials.
        Destroy(this);
    }

    /// <summary>
    /// set OutlineColor to the variable c
    /// </summary>
    /// <param name="c"></param>
    public void SetOutlineColor(Color c)
    {
        _outlineColor = c;
    }

    /// <summary>
    /// Set _outlineSize to variable size
    /// </summary>
    /// <param name="size"></param>
    public void SetOutlineSize(float size)
    {
        // Accepts 0 to 0.1 inclusive. Anything else is logged and the previous size is kept.
        if (size >= 0 && size <= 0.1)
        {
            _outlineSize = size;
        }
        else
        {
            Debug.LogError("Size outside bounds, please use value 0 - 0.1.");
        }
    }

    /// <summary>
    /// Stop pulsing
    /// </summary>
    public void Stop()
    {
        _pulsing = false;

        for (int i = 0; i < _materials.Count; i++)
        {
            MaterialInfo matInf = _materials[i];
            // Puts back the shader and colour captured in Awake.
            matInf.Material.shader = matInf.Shader;
            matInf.Material.color = matInf.Color;
        }
    }

    /// <summary>
    /// Private Method for the execution of Update, change the _fromColor and _toColor
    /// </summary>
    private void SwitchPulseDirection()
    {
        _pulseIn = !_pulseIn;
        if (_pulseIn)
        {
            _fromColor = _illumBaseColor;
            _toColor = _illumBrightColor;
        }
        else
        {
            _fromColor = _illumBrightColor;
            _toColor = _illumBaseColor;
        }
    }

    /// <summary>
    /// Stop when this component is destroyed
    /// </summary>
    public void OnDestroy()
    {
        Stop();
    }
}
