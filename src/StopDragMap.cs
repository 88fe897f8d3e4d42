using UnityEngine;

public class StopDragMap: MonoBehaviour
{
	public float width, height;
	public TKRotate tkRotate;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The rotate gesture delta is scaled by a tenth, then the position is clamped to ±width
		// and ±height.
		Vector3 move = this.transform.position + (Vector3)tkRotate.delta / 10;

		if (move.x > width) {
			move.x = width;
		}
		if (move.x < -width) {
			move.x = -width;
		}
		if (move.y > height) {
			move.y = height;
		}
		if (move.y < -height) {
			move.y = -height;
		}
		this.transform.position = move;
	}
}
