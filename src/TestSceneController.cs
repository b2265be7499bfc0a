/*
 * Sets up a test scene. At start it fills a holder with text labels, one per floor grid cell, each
 * showing that cell's coordinates. Each frame it may re-rotate the RotateToCamera components among
 * the test actors, and the A and F keys toggle the actors and the floor on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestSceneController : MonoBehaviour {

    [SerializeField] private GameObject testActorsHolder;
    [SerializeField] private GameObject floor;
    [SerializeField] private GameObject gridLabelsHolder;
    [SerializeField] private GameObject gridLabelPrefab;

    // Use this for initialization
    void Start() {
        PlaceLabels();
    }

    // Update is called once per frame
    void Update() {
        // Runs only on every tenth frame, so the child search and rotations happen at a tenth of
        // the frame rate.
        if (Time.frameCount % 10 == 0) {
            RotateToCamera[] rotatingLabels = testActorsHolder.GetComponentsInChildren<RotateToCamera>();
            foreach (RotateToCamera label in rotatingLabels) {
                label.Rotate();
            }
        }

        if (Input.GetKeyDown(KeyCode.A)) {
            testActorsHolder.SetActive(!testActorsHolder.activeSelf);
        }

        if (Input.GetKeyDown(KeyCode.F)) {
            floor.SetActive(!floor.activeSelf);
        }
    }

    // Place labels into grid positions so actors are easier to recognize
    private void PlaceLabels() {
        // Any missing reference aborts placement with an error and creates no labels.
        if (gridLabelPrefab == null || gridLabelsHolder == null || floor == null) {
            Debug.LogError("Cannot place grid labels. Floor, gridlabelPrefab or gridLabelHolder is missing.");
            return;
        }

        GridSystem floorGridSystem = floor.GetComponent<GridSystem>();

        if (floorGridSystem == null) {
            Debug.LogError("Cannot find floor grid system.");
            return;
        }
            
        // The cast applies before the integer halving: a size of 5 gives a half of 2, so x runs
        // from -2 to 2 over five columns, and a size of 4 also gives 2 and five columns.
        int gridLengthHalf = (int) floorGridSystem.gridSize.x / 2;
        int gridHeightHalf = (int) floorGridSystem.gridSize.y / 2;

        Vector3 labelSize = floorGridSystem.GetBlockSize();
        
        // Place each label in grid, scaling its position by 67
        for (int x = -gridLengthHalf; x <= gridLengthHalf; x++) {
            for (int y = -gridHeightHalf; y <= gridHeightHalf; y++) {                
                GameObject gridLabel = Instantiate(gridLabelPrefab, Vector3.zero, Quaternion.identity);
                gridLabel.transform.parent = gridLabelsHolder.transform;


                // Resets the transform after parenting; PlaceAtPosition then sets the spot in the
                // holder's space.
                gridLabel.transform.position = Vector3.zero;
                gridLabel.transform.localScale = Vector3.one;
                gridLabel.transform.localRotation = Quaternion.identity;

                floorGridSystem.PlaceAtPosition(gridLabel.transform, new Vector3(x, y, 0));
                // After placement every axis of the world position is multiplied by 67, so a label
                // placed at (1, 2, 0) ends at (67, 134, 0).
                gridLabel.transform.position = new Vector3(gridLabel.transform.position.x*67f, gridLabel.transform.position.y*67f, gridLabel.transform.position.z*67f);
                // The text is the cell's coordinates, for example "-2, 1".
                gridLabel.GetComponent<Text>().text = x + ", " + y;
            }
        }
    }
}
