/*
 * Draws a Vectrosity line between two objects plus offsets, with a colour gradient and randomly
 * changing segment widths. Setup must run first: it builds the line and starts the width
 * coroutine. Update then moves this object to the start point, recomputes nodes and colours, and
 * redraws every frame. When the end object is gone, this object destroys itself and OnDestroy
 * releases the line.
 */
using UnityEngine;
using System.Collections;
using System;
using Vectrosity;

public class DataLine : MonoBehaviour {



    VectorLine theLine;
    VectorChar theChar;
    public Material theMaterial;
    public Color startColour;
    public Color endColour;
    public Vector2 scrollSpeed;
    public GameObject StartObject;
    public GameObject EndObject;
    private Vector3 StartOffset;
    private Vector3 EndOffset;
    public float minWidth;
    public float maxWidth;
    /// <summary>
    /// Point count; widths and colours have one entry per segment, which is nodeCount - 1.
    /// </summary>
    int nodeCount = 20;
    // Use this for initialization
    void Start()
    {

    }
    public void Setup(GameObject startObject, Vector3 startOffset, GameObject endObject, Vector3 endOffset)
    {
        StartObject = startObject;
        EndObject = endObject;
        StartOffset = startOffset;
        EndOffset = endOffset;
        theLine = new VectorLine("theLine", GetNodes((startObject.transform.position + startOffset), (EndObject.transform.position + endOffset)), startColour, theMaterial, 1000f, LineType.Continuous, Joins.Weld);
        theLine.sortingOrder = 5;
        theLine.SetWidths(GetWidths());
        theLine.smoothWidth = true;
        theLine.textureScale = 1f;
        theLine.SetColorsSmooth(GetGradientColors(startColour, endColour, nodeCount-1));
        theLine.Draw3D();
        StartCoroutine("ChangeWidths");
    }

    public GameObject GetEndObject()
    {
        return EndObject;
    }
    // Update is called once per frame
    void Update()
    {
        // Update relies on Setup having created the line. A destroyed end object compares equal to
        // null, which removes the whole line object.
        if(EndObject == null)
        {
            Destroy(this.gameObject);
            return;
        }
        this.transform.position = StartObject.transform.position + StartOffset;
        theLine.points3 = GetNodes((StartObject.transform.position + StartOffset), (EndObject.transform.position + EndOffset));
        theLine.SetColorsSmooth(GetGradientColors(startColour, endColour, nodeCount - 1));
        theLine.Draw3D();
    }

    /// <summary>
    /// Runs for the life of the object and rerolls every segment width after random waits of 0.1 to
    /// 0.6 seconds.
    /// </summary>
    IEnumerator ChangeWidths()
    {
        while (true)
        {
            theLine.SetWidths(GetWidths());
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.6f));
        }
    }

    Vector3[] GetNodes(Vector3 s, Vector3 e)
    {

        // When the ends are within 0.5 of each other on either axis, every node except the last
        // sits on the start, so the line draws as one straight segment.
        if (Mathf.Abs(s.x - e.x) <= 0.5f || Mathf.Abs(s.y - e.y) <= 0.5f)
        {
            Vector3[] returnValue = new Vector3[nodeCount];
            for (int i = 0; i < nodeCount; i++)
            {
                returnValue[i] = s;
            }
            returnValue[nodeCount - 1] = e;
            return returnValue;
        }
        else
        {
            Vector3[] returnValue = new Vector3[nodeCount];
            returnValue[0] = s;
            for (int i = 1; i < nodeCount; i++)
            {
                // Node i lies i/20 of the way from the start. The last node is overwritten with e
                // afterwards.
                Vector3 stepValue = ((e - s) / nodeCount) * i;
                returnValue[i] = StartObject.transform.position + StartOffset + stepValue;
            }
            // Nodes 6 to 14 shift 2 units left, which puts a kink in the line; nodeCount must be
            // at least 15.
            for (int i = 6; i < 15; i++)
            {
                returnValue[i] +=  new Vector3(-2f, 0f, 0f);
            }
            returnValue[nodeCount - 1] = e;
            return returnValue;
        }
    }

    float[] GetWidths()
    {
        float[] returnValue = new float[nodeCount - 1];
        for (int i = 0; i < nodeCount - 1; i++)
        {
            returnValue[i] = UnityEngine.Random.Range(minWidth, maxWidth);
        }
        return returnValue;
    }

    public Color[] GetGradientColors(Color start, Color end, int steps)
    {
        Color[] returnValue = new Color[steps];

        // Steps are computed in 0–255 units, and each offset is truncated to a whole number. For
        // example, red going from 0 to 1 over 19 steps gives a step of about 13.42, so step 2
        // becomes 26/255.
        double stepR = ((end.r * 255) - (start.r * 255)) / steps;
        double stepG = ((end.g * 255) - (start.g * 255)) / steps;
        double stepB = ((end.b * 255) - (start.b * 255)) / steps;
        double stepA = ((end.a * 255) - (start.a * 255)) / steps;

        for (int i = 0; i < steps; i++)
        {
            float r = (start.r * 255) + (int)(stepR * i);
            float g = (start.g * 255) + (int)(stepG * i);
            float b = (start.b * 255) + (int)(stepB * i);
            float a = (start.a * 255) + (int)(stepA * i);
            returnValue[i] = new Color((r / 255), (g / 255), (b / 255), (a / 255));
        }
        return returnValue;
    }

    /// <summary>
    /// Returns white per-segment colours with random alpha between 0 and 1.
    /// </summary>
    public Color[] GetLineAlpha()
    {
        Color[] returnValue = new Color[nodeCount - 1];
        for (int i = 0; i < nodeCount - 1; i++)
        {
            returnValue[i] = new Color(1, 1, 1,UnityEngine.Random.Range(0.0f, 1.0f));
        }
        return returnValue;
    }
    /// <summary>
    /// Releases the Vectrosity line together with this object.
    /// </summary>
    void OnDestroy()
    {
        VectorLine.Destroy(ref theLine);
    }
}
