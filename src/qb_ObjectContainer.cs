/*
 * Empty component with no fields or behaviour, which adds only its type to a GameObject.
 */
using UnityEngine;

public class qb_ObjectContainer : MonoBehaviour {
	

}
