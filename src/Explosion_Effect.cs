using UnityEngine;
using System.Collections;

public class Explosion_Effect : MonoBehaviour {
}
