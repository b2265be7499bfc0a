/*
 * Splits a box of gridSize world units into blocksCount blocks per axis. It turns block
 * coordinates into local positions and draws the floor lines as editor gizmos while the object is
 * selected. A position outside 0 to count-1 on any axis is ignored unless allowOutsideBlocks is
 * set. Counts are truncated to int before dividing, so 3.7 blocks acts as 3.
 */
using UnityEngine;

public class GridSystem : MonoBehaviour {
    [SerializeField]
    private bool allowOutsideBlocks;

    public Vector3 gridSize = new Vector3(10f, 10f, 10f);

    [SerializeField]
    private Vector3 blocksCount = new Vector3(3f, 3f, 3f);

    void OnDrawGizmosSelected() {
        DrawGizmosGrid();
    }

    public void DrawGizmosGrid() {
        Gizmos.color = Color.blue;
        float halfX = gridSize.x / 2f;
        float halfY = gridSize.y / 2f;
        float halfZ = gridSize.z / 2f;

        // Draws count+1 lines centered on the origin on the bottom plane; with 10 units and 3
        // blocks the x values are -5, -1.67, 1.67 and 5.
        for (int i = 0; i <= (int)blocksCount.x; i++) {
            float x = i * gridSize.x / (int)blocksCount.x - halfX;
            Gizmos.DrawLine(new Vector3(x, -halfY, -halfZ), new Vector3(x, -halfY, halfZ));
        }

        // Only x and z lines are drawn, so the gizmo shows the floor grid and no vertical
        // divisions.
        for (int i = 0; i <= (int)blocksCount.z; i++) {
            float z = i * gridSize.z / (int)blocksCount.z - halfZ;
            Gizmos.DrawLine(new Vector3(-halfX, -halfY, z), new Vector3(halfX, -halfY, z));
        }
    }

    /// <summary>
    /// position is in block units and may be fractional. With a 10-unit grid and 3 blocks, (1,0,2)
    /// places at (3.33, 0, 6.67) from the parent's origin, wherever the object was before.
    /// </summary>
    public void PlaceAtPosition(Transform transform, Vector3 position) {
        // With allowOutsideBlocks the range check is skipped; an invalid position otherwise leaves
        // the transform untouched and reports nothing.
        if (IsPositionValid(position) || allowOutsideBlocks) {
            Vector3 blockSize = GetBlockSize();
            float x = position.x * blockSize.x;
            float y = position.y * blockSize.y;
            float z = position.z * blockSize.z;
            transform.localPosition = new Vector3(x, y, z);
        }
    }

    public Vector3 GetBlockSize() {
        // E.g. gridSize (10,10,10) with counts (3,3,3) gives blocks about 3.33 units on each side.
        return new Vector3(
            gridSize.x / (int)blocksCount.x,
            gridSize.y / (int)blocksCount.y,
            gridSize.z / (int)blocksCount.z
        );
    }

    private bool IsPositionValid(Vector3 position) {
        // Positions are block indices, so with 3 blocks each axis accepts 0 to 2 inclusive,
        // fractions such as 1.5 included.
        if (position.x > blocksCount.x - 1f || position.x < 0f) {
            return false;
        }
        if (position.y > blocksCount.y - 1f || position.y < 0f) {
            return false;
        }
        if (position.z > blocksCount.z - 1f || position.z < 0f) {
            return false;
        }
        return true;
    }
}
