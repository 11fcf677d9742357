using UnityEngine;
using System.Collections;

// single fires one shot a press; auto keeps firing while Fire is held
public enum FireMode {
	auto,
	single
}
