/*
 * Makes a candle flicker. Whenever no flicker is running, the renderers are shown. With chance
 * flickerIfUnder per frame, the lights then drop to a random intensity below 0.2 and the renderers
 * hide for 0.01 to 0.1 seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpineCandle : MonoBehaviour {

    public List<Renderer> RenderersToFlicker;
    public List<Light> LightsToFlicker;
    public float flickerIfUnder;
    float inFlicker;
    Dictionary<Light, float> baseIntensity = new Dictionary<Light, float>();
    void Update()
    {
        if (inFlicker > 0)
        {
            inFlicker -= 1 * Time.deltaTime;
        }
        else
        {
            foreach (Renderer r in RenderersToFlicker)
            {
                r.enabled = true;
            }
            foreach (KeyValuePair<Light, float> kv in baseIntensity)
            {
                kv.Key.intensity = kv.Value;
            }
            baseIntensity.Clear();

            // flickerIfUnder is a per-frame chance, so 0.05 starts a flicker on roughly one in
            // twenty idle frames.
            if (Random.Range(0.0f, 1.0f) < flickerIfUnder)
            {

                foreach (Light l in LightsToFlicker)
                {
                    baseIntensity[l] = l.intensity;
                    l.intensity = Random.Range(0.0f, 0.2f);
                }

                foreach (Renderer r in RenderersToFlicker)
                {
                    r.enabled = false;
                }
                inFlicker = Random.Range(0.01f, 0.1f);
            }
        }
    }
}
