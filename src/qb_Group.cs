/*
 * Named container that parents added objects under itself and records hidden and frozen flags.
 * CleanUp destroys it and its children immediately.
 */
using UnityEngine;

public class qb_Group : MonoBehaviour {

public string groupName;
bool visible;
bool frozen;

public void AddObject (GameObject newObject) {
	newObject.transform.parent = transform;
}

public void Hide () {
	visible = false;
}

public void Show () {
	visible = true;
}

public void Freeze () {
	frozen = true;
}

public void UnFreeze () {
	frozen = false;
}

public void CleanUp () {
	DestroyImmediate(gameObject);
}

}
