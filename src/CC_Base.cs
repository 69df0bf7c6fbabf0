/*
 * Shared base for the camera post-effects. It disables the component when image effects or its
 * shader are unsupported, creates the material lazily on first use, and destroys it when disabled.
 */
using UnityEngine;

/// Base class that ensures that all Colorful's effects inherit
/// the base setup.
[AddComponentMenu("")]
[RequireComponent(typeof(Camera))]
public class CC_Base : MonoBehaviour
{
	/// Sharder being used by this effect
	public Shader shader;
    
	
	/// Actual effect material
	protected Material _material;


    protected virtual void Start()
    {
        if (!SystemInfo.supportsImageEffects)
        {
            enabled = false;
            return;
        }

        if (!shader || !shader.isSupported)
            enabled = false;
    }


	/// Material accessor
	protected Material material
	{
		get
		{
			if (_material == null)
			{
				_material = new Material(shader);
				// The material is hidden and never saved, so it has to be destroyed by hand, which
				// OnDisable does.
				_material.hideFlags = HideFlags.HideAndDontSave;
			}

			return _material;
		}
	}


    protected virtual void OnDisable()
    {
        if (_material)
            DestroyImmediate(_material);
    }
}
