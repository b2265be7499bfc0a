/*
 * Places this object on a GridSystem cell. The cell comes either from the inspector position,
 * applied at Start and again whenever inspector values change, or from a 5×5 table chosen by
 * index. It can optionally keep its current local height.
 */
using UnityEngine;

public class PositionInGrid : MonoBehaviour {

	[SerializeField]
	private GridSystem gridSystem;

	[SerializeField]
	private Vector3 position;

	[SerializeField]
	private bool ignoreY;

	/// <summary>
	/// The table is row-major with the top row first, so index = row*5 + column. Thus 0 is
	/// (-2,0,2), 7 is (0,0,1), 12 is (0,0,0) and 24 is (2,0,-2).
	/// </summary>
	private Vector3[] predefinedPositions = new Vector3[] {
		new Vector3(-2, 0, 2),
		new Vector3(-1, 0, 2),
		new Vector3(0, 0, 2),
		new Vector3(1, 0, 2),
		new Vector3(2, 0, 2),
		new Vector3(-2, 0, 1),
		new Vector3(-1, 0, 1),
		new Vector3(0, 0, 1),
		new Vector3(1, 0, 1),
		new Vector3(2, 0, 1),
		new Vector3(-2, 0, 0),
		new Vector3(-1, 0, 0),
		new Vector3(0, 0, 0),
		new Vector3(1, 0, 0),
		new Vector3(2, 0, 0),
		new Vector3(-2, 0, -1),
		new Vector3(-1, 0, -1),
		new Vector3(0, 0, -1),
		new Vector3(1, 0, -1),
		new Vector3(2, 0, -1),
		new Vector3(-2, 0, -2),
		new Vector3(-1, 0, -2),
		new Vector3(0, 0, -2),
		new Vector3(1, 0, -2),
		new Vector3(2, 0, -2),
	};

	private void Start() {
		PlaceByGrid(position);
	}

	private void OnValidate() {
		PlaceByGrid(position);
	}

	private void OnDrawGizmosSelected() {
		if (gridSystem) {
			gridSystem.DrawGizmosGrid();
		}
	}

	public void PlaceAtIndex(int index) {
		if (gridSystem && predefinedPositions.Length > index) {
			PlaceByGrid(predefinedPositions[index]);
		}
		else {
			Debug.LogError("Grid system missing or invalid index.");	
		}
	}

	private void PlaceByGrid(Vector3 position) {
		// The height is captured before GridSystem moves the transform, so ignoreY can put it back
		// afterwards.
		Vector3 localPosition = transform.localPosition;

		if (gridSystem) {
			gridSystem.PlaceAtPosition(transform, position);
		}

		if (ignoreY) {
			transform.localPosition = new Vector3(transform.localPosition.x, localPosition.y, transform.localPosition.z);
		}
	}
}
