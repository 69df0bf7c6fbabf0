/*
 * Switches a set of camera effects on and off, and while they are on, makes the TV scanlines and
 * the bloom flicker around their starting values. Start records those starting values. Update
 * offsets both each frame by the same Perlin noise sample, so they move together. setActive
 * switches the effects and starts or stops a coroutine that only waits while the effects are on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class UIPostProcessManager : MonoBehaviour {

    public Camera theUIcamera;

    public CC_AnalogTV tvEffect;
  
    public Bloom bloom;
  
    public BlurEffect blur;
  
    public Vignetting vignette;
  
    private bool isOn;

    private float initialScanlinesIntensity;
    private float initialBloomIntensity;

    public float scanlinesMultiplier = 2;
    public float bloomMultiplier = 2;

    public float PanelAlphaMultiplier = 2.0f;

    // Use this for initialization
    void Start()
    {
        // just basic tv stuff //
        initialScanlinesIntensity = tvEffect.scanlinesIntensity;
        initialBloomIntensity = bloom.bloomIntensity;
    }

    // Update is called once per frame
    void Update()
    {
        if (isOn == true)
        {            
            // own timer for this stuff //
            
            tvEffect.scanlinesIntensity = initialScanlinesIntensity + (Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0.0f) - 0.5f) * scanlinesMultiplier;
            bloom.bloomIntensity = initialBloomIntensity + (Mathf.PerlinNoise(Time.timeSinceLevelLoad, 0.0f) - 0.5f) * bloomMultiplier;
        }
                
    }

    IEnumerator shiftPanel()
    {        
        while (isOn == true)
        {
            yield return null;
        }
    }

    public void setActive(bool on)
    {
        isOn = on;

        tvEffect.enabled = on;
        bloom.enabled = on;
        // Blur is switched off whether the effects are turned on or off.
        blur.enabled = false;
        vignette.enabled = on;
        
        if(on == false)
        {
            StopCoroutine("shiftPanel");
        }
        else
        {
            StartCoroutine("shiftPanel");
        }
    }
}
