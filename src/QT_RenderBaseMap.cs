/*
 * A component Unity also runs in edit mode, with an empty Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class QT_RenderBaseMap : MonoBehaviour {
	public void Update () {
	}
}
