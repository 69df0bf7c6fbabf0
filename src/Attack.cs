/*
 * Base MonoBehaviour with empty virtual Start and Update hooks; DoAttack ignores its arguments and
 * only logs a message.
 */
using UnityEngine;

public class Attack : MonoBehaviour {

	public GameObject DamageZone;
	
	protected virtual void Start () {
	
	}
	
	protected virtual void Update () {
	
	}
	
	protected void DoAttack (Vector3 position, Vector3 size, float damage)
	{
		Debug.Log("Attack called. Attack needs attention if it's going to be called. Commented it out. Fix this hello.");
	}
}
