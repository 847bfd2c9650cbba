/*
 * Holds an inspector-assigned array of road GameObjects and has no behaviour of its own.
 */
using UnityEngine;

public class roadsPack : MonoBehaviour {
	public GameObject[] roadGroup;
}
