/*
 * Extension helpers. Three of them zero one component of a Vector3 in place through a ref
 * receiver. Two of them test whether a renderer's or box collider's world bounds intersect a
 * camera's view frustum.
 */
using UnityEngine;

public static class ExtensionMethods {

    /// <summary>
    /// The ref receiver changes the caller's variable, so it works on local variables or fields,
    /// not on a property such as transform.position.
    /// </summary>
    public static void ClearX(ref this Vector3 vector) {
        vector.Set(0f, vector.y, vector.z);
    }

    public static void ClearY(ref this Vector3 vector) {
        vector.Set(vector.x, 0f, vector.z);
    }

    public static void ClearZ(ref this Vector3 vector) {
        vector.Set(vector.x, vector.y, 0f);
    }

    /// <summary>
    /// The axis-aligned bounds are tested, so this returns true whenever the box touches the
    /// frustum, even if the object is occluded; the planes are recomputed on every call.
    /// </summary>
    public static bool IsVisibleFrom(this Renderer renderer, Camera camera) {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }

    public static bool IsVisibleFrom(this BoxCollider collider, Camera camera) {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, collider.bounds);
    }
}
