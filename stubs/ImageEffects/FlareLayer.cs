// Stand-in for Unity's FlareLayer camera component (looked up by name): switched on and off only.
using UnityEngine;

public class FlareLayer : Behaviour
{
}
