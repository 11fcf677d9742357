using UnityEngine;
using System.Collections;

// Disabled until a barrel is shot; the level script then enables it.
public class Explosion_Effect : MonoBehaviour {
	
	public GameObject explosion;
	
	public virtual void Start(){
		Instantiate(explosion, transform.position, Quaternion.identity);
	}
}
