/*
 * Lets a tracked controller spawn and throw a prefab. Touching the trigger creates a copy at
 * attachPoint, held there by a FixedJoint. Releasing the trigger frees the object with the
 * controller's velocity. The joint field marks the carried object, so only one is held at a time.
 */
using UnityEngine;

[RequireComponent(typeof(SteamVR_TrackedObject))]
public class SteamVR_TestThrow : MonoBehaviour {
    public GameObject prefab;
    public Rigidbody attachPoint;

    SteamVR_TrackedObject trackedObj;
    FixedJoint joint;

    void Awake() {
        trackedObj = GetComponent<SteamVR_TrackedObject>();
    }

    void FixedUpdate() {
        var device = SteamVR_Controller.Input((int)trackedObj.index);

        if (joint == null && device.GetTouchDown(SteamVR_Controller.ButtonMask.Trigger)) {
            var go = GameObject.Instantiate(prefab);
            go.transform.position = attachPoint.transform.position;

            joint = go.AddComponent<FixedJoint>();
            joint.connectedBody = attachPoint;
        }
        else if (joint != null && device.GetTouchUp(SteamVR_Controller.ButtonMask.Trigger)) {
            var go = joint.gameObject;
            var rigidbody = go.GetComponent<Rigidbody>();
            // The joint is removed at once, not at frame end, so it does not hold the object
            // against the velocities set below. The object is destroyed 15 seconds later.
            Object.DestroyImmediate(joint);
            joint = null;
            Object.Destroy(go, 15.0f);

            // Device velocities are in tracking space, so they are converted to world space
            // through the origin, or through the parent when no origin is set.
            var origin = trackedObj.origin ? trackedObj.origin : trackedObj.transform.parent;
            if (origin != null) {
                rigidbody.velocity = origin.TransformVector(device.velocity);
                rigidbody.angularVelocity = origin.TransformVector(device.angularVelocity);
            }
            else {
                rigidbody.velocity = device.velocity;
                rigidbody.angularVelocity = device.angularVelocity;
            }

            // Sets the limit to the applied spin so the spin is not clipped.
            rigidbody.maxAngularVelocity = rigidbody.angularVelocity.magnitude;
        }


    }
}
