/*
 * Draws a jagged lightning bolt from this object's position to an end point. Setup must be called
 * first: it stores the timing and width ranges, builds the line, and starts a coroutine that
 * regenerates the random nodes at random intervals. UpdateEndPoint retargets the bolt and Show
 * toggles it. Widths and colours are set once, so only the shape keeps changing.
 */
using UnityEngine;
using System.Collections;
using System;
using Vectrosity;

public class Lightning : MonoBehaviour {

    VectorLine theLine;
    public Material theMaterial;
    private Vector3 end;
    public Color startColour;
    public Color endColour;
    float minUpdate, maxUpdate, minWidth, maxWidth;
    int nodeCount = 12;
    bool exists = true;

    public void Setup(Vector3 endPoint, float minUpdateEveryTime, float maxUpdateEveryTime, float theMinWidth, float theMaxWidth, int numberOfNodes)
    {
        nodeCount = numberOfNodes;
        end = endPoint;
        minUpdate = minUpdateEveryTime;
        maxUpdate = maxUpdateEveryTime;
        minWidth = theMinWidth;
        maxWidth = theMaxWidth;
        theLine = new VectorLine("theLine", GetNodes(this.transform.position, endPoint), startColour, theMaterial, 1000f, LineType.Continuous, Joins.Weld);
        theLine.SetWidths(GetWidths());
        theLine.smoothWidth = true;
        theLine.SetColorsSmooth(GetGradientColors(startColour, endColour, nodeCount - 1));
        theLine.Draw3D();
        StartCoroutine("updateEvery");
    }

   /// <summary>
   /// Reads the current position on each pass, so a moving emitter drags the start of the bolt with
   /// it.
   /// </summary>
   IEnumerator updateEvery()
    {
        while (exists)
        {
            theLine.points3 = GetNodes(this.transform.position, end);
            theLine.Draw3D();
            yield return new WaitForSeconds(UnityEngine.Random.Range(minUpdate, maxUpdate));
        }
    }
   public void Show(bool show)
   {
       // Before Setup there is no line, so the call does nothing.
       if (theLine == null)
           return;
       theLine.active = show;
   }

    Vector3[] GetNodes(Vector3 s, Vector3 e)
    {
        Vector3[] returnValue = new Vector3[nodeCount];
        returnValue[0] = s;
        for (int i = 1; i < nodeCount; i++)
        {
            // Each node is an even step plus up to ±1 unit of random jitter in x and y; node 0 and
            // the last node stay exactly on s and e.
            Vector3 stepValue = ((e - s) / nodeCount) * i;
            float valueDivider = 1f;
            stepValue.x += UnityEngine.Random.Range(-valueDivider, valueDivider);
            stepValue.y +=UnityEngine.Random.Range(-valueDivider, valueDivider);
            returnValue[i] = this.transform.position + stepValue;
        }

        returnValue[nodeCount - 1] = e;
        return returnValue;
    }

    float[] GetWidths()
    {
        float[] returnValue = new float[nodeCount - 1];
        for (int i = 0; i < nodeCount - 1; i++)
        {
            returnValue[i] = UnityEngine.Random.Range(minWidth, maxWidth);
        }
        // The last two segments get fixed widths of 7 then 2, which tapers the tip. With nodeCount
        // 2, both indices clamp to the single segment, so it ends up 2.
        int index = nodeCount - 3;
        if (index < 0)
            index = 0;
        returnValue[index] = 7f;
        index = nodeCount - 2;
        if (index < 0)
            index = 0;
        returnValue[index] = 2f;
        return returnValue;
    }

    public Color[] GetGradientColors(Color start, Color end, int steps)
    {
        Color[] returnValue = new Color[steps];

        // Uses the same truncated 0–255 stepping as DataLine's version, but alpha is always 1.
        double stepR = ((end.r * 255) - (start.r * 255)) / steps;
        double stepG = ((end.g * 255) - (start.g * 255)) / steps;
        double stepB = ((end.b * 255) - (start.b * 255)) / steps;

        for (int i = 0; i < steps; i++)
        {
            float r = (start.r * 255) + (int)(stepR * i);
            float g = (start.g * 255) + (int)(stepG * i);
            float b = (start.b * 255) + (int)(stepB * i);
            returnValue[i] = new Color((r / 255), (g / 255), (b / 255), 1f);
        }
        return returnValue;
    }
    void OnDestroy()
    {
        VectorLine.Destroy(ref theLine);
    }

    /// <summary>
    /// The new end point is used at the next regeneration.
    /// </summary>
    public void UpdateEndPoint(Vector3 e)
    {
        end = e;
    }
}
