/*
 * At start, loads a random lens dirt texture into the lens effect, lensDirt1 to lensDirt14, since
 * integer Range excludes 15.
 */
using UnityEngine;

public class LensMuck : MonoBehaviour 
{
	public SENaturalBloomAndDirtyLens lensEffect;
	// Use this for initialization
	void Start () 
	{
		string textureName = "LensTextures/lensDirt" + UnityEngine.Random.Range(1, 15);
		lensEffect.lensDirtTexture = Resources.Load<Texture2D>(textureName);
	}
}
