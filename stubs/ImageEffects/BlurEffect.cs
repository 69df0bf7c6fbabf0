// Stand-in for Unity's standard-assets BlurEffect image effect: switched on and off only.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
}
