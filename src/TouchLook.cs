using UnityEngine;

public class TouchLook : MonoBehaviour {

    [SerializeField] private float speed = 64f;
    [SerializeField] private float distance = 10;
    [SerializeField] private int damping = 9;
    [SerializeField] private Transform target;
    private Touch touch;
    private Rect margin; //distance from edge of screen to stop movment
    private float xspeed, yspeed, x, y;
    private Quaternion rotation;
    private Vector3 position;


    private void Start() {
        AdjustSpeedToDpi();
    }

    private void AdjustSpeedToDpi() {
        // Scales speed down on denser screens: at 200 dpi, 64 becomes 32. An unknown density,
        // reported as 0, leaves the speed as it is.
        float density = Screen.dpi > 0 ? Screen.dpi / 100 : 1f;
        xspeed = speed / density;
        yspeed = speed / density;
    }

    private void Update() {
        float fCount = Input.touchCount;
        for (int i = 0; i < fCount; i++) {
            Touch touch = Input.GetTouch(i);
            // Every active touch adds its drag; horizontal drag turns around y, vertical drag
            // around x.
            x -= touch.deltaPosition.x * xspeed * 0.02F;
            y += touch.deltaPosition.y * yspeed * 0.02F;
        }
        
        rotation = Quaternion.Euler(y, x, 0);
        // Places the object distance units behind target along the new view; position snaps while
        // rotation is smoothed.
        position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;

        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);
        transform.position = position;
    }
}
