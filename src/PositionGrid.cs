/*
 * Moves this object to one of a few evenly spaced cells on a reference plane, either by a name
 * such as "topleft" or by the default cell at Start.
 */
using UnityEngine;

public class PositionGrid : MonoBehaviour {

	[SerializeField]
	private GameObject referencePlane;

	[SerializeField]
	private int verticalPositions = 3;

	[SerializeField]
	private int horizontalPositions = 3;

	[SerializeField]
	private Vector2 defaultPosition;

	private void Start()
	{
		PlaceAtPosition(defaultPosition);
	}

	/// <summary>
	/// Unknown names match no case and leave the object where it is.
	/// </summary>
	public void PlaceAt(string positionName) {
		switch (positionName)
		{
			case "top":
				PlaceAtPosition(new Vector2(0f, 1f));
				break;

			case "bottom":
				PlaceAtPosition(new Vector2(0f, -1f));
				break;

			case "left":
				PlaceAtPosition(new Vector2(-1f, 0f));
				break;

			case "right":
				PlaceAtPosition(new Vector2(1f, 0f));
				break;

			case "topleft":
				PlaceAtPosition(new Vector2(-1f, 1f));
				break;

			case "topright":
				PlaceAtPosition(new Vector2(1f, 1f));
				break;

			case "bottomleft":
				PlaceAtPosition(new Vector2(-1f, -1f));
				break;

			case "bottomright":
				PlaceAtPosition(new Vector2(1f, -1f));
				break;

			case "middle":
				PlaceAtPosition(new Vector2(0f, 0f));
				break;
		}
	}

	private void PlaceAtPosition(Vector2 position)
	{
		if (IsPositionValid(position) && referencePlane != null)
		{
			float referenceScaleX = referencePlane.transform.localScale.x;
			float referenceScaleY = referencePlane.transform.localScale.y;

			// The plane's local scale is split into positions+1 parts, and cell X/Y map to local
			// X/Z, with the plane's Y scale driving Z. Example: scale X 10, horizontalPositions 3
			// and "right" (1,0) give x = 1*10/4 = 2.5.
			float positionX = position.x * referenceScaleX / (horizontalPositions + 1);
			float positionY = position.y * referenceScaleY / (verticalPositions + 1);

			Vector3 predefinedPosition = new Vector3(positionX, 0, positionY);
			transform.localPosition = predefinedPosition;
		}
	}

	private bool IsPositionValid(Vector2 position)
	{
		// Integer division sets the allowed range: 3 or 2 positions allow -1..1, and 1 position
		// allows only 0. An out-of-range cell or a missing plane leaves the object unmoved.
		int maxXPos = horizontalPositions / 2;
		int maxYPos = verticalPositions / 2;

		if (position.x < -maxXPos || position.x > maxXPos)
		{
			return false;
		} 

		if (position.y < -maxYPos || position.y > maxYPos)
		{
			return false;
		}

		return true;
	}
}
