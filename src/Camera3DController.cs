/*
 * Orbits the camera around a target in LateUpdate: a left-button drag turns it, a right-button
 * drag shifts it through targetOffset, and the scroll wheel or a two-finger pinch changes the
 * distance. Rotation is eased toward desiredRotation and distance toward desiredDistance by
 * Time.deltaTime * zoomDampening, and the position is rebuilt each frame from target, rotation,
 * distance and offset. Start calls Init to seed these values from the current transform.
 * postionCamera queues a jump to given angles, which the next LateUpdate applies. cameraEnabled
 * stops all of this without disabling the component.
 */
using UnityEngine;

public class Camera3DController : MonoBehaviour
{

    public Transform target;
    public Vector3 targetOffset;
    public float distance = 5.0f;
    public float maxDistance = 20;
    public float minDistance = .6f;
    public float xSpeed = 5.0f;
    public float ySpeed = 5.0f;
    public int yMinLimit = -80;
    public int yMaxLimit = 80;
    public float zoomRate = 10.0f;
    public float panSpeed = 0.3f;
    public float zoomDampening = 5.0f;
    public bool clamp = true;
    public bool pan = true;
    public bool cameraEnabled = true;
    private float xDeg = 0.0f;
    private float yDeg = 0.0f;
    private float currentDistance;
    private float desiredDistance;
    private Quaternion currentRotation;
    public Quaternion desiredRotation;
    public Quaternion rotation;
    public Vector3 position;
    private Vector3 FirstPosition;
    private Vector3 SecondPosition;
    private Vector3 delta;
    private Vector3 lastOffset;
    private Vector3 lastOffsettemp;
    private float alpha, beta, radius;
    private bool changePosition;


    void Start() { Init(); }
    void OnEnable() { }

    public void setEnabled(bool ena)
    {
        cameraEnabled = ena;
    }
    public void Init()
    {
        //If there is no target, create a temporary target at 'distance' from the cameras current viewpoint
        if (!target)
        {
            var go = new GameObject("Cam Target");
            go.transform.position = transform.position + (transform.forward * distance);
            target = go.transform;
        }
        // Recomputed from the real positions, so a supplied target overrides the inspector value.
        // For a created target it equals the old distance.
        distance = Vector3.Distance(transform.position, target.position);
        currentDistance = distance;
        desiredDistance = distance;

        //be sure to grab the current rotations as starting points.
        position = transform.position;
        rotation = transform.rotation;
        currentRotation = transform.rotation;
        desiredRotation = transform.rotation;

        // Vector3.Angle is unsigned, so both start angles fall in 0..180 whatever the actual
        // orientation.
        xDeg = Vector3.Angle(Vector3.right, transform.right);
        yDeg = Vector3.Angle(Vector3.up, transform.up);
    }

    public void postionCamera(float alpha, float beta, float radius)
    {
        // A zero in any argument drops the request.
        if (alpha != 0 && beta != 0 && radius != 0)
        {
            this.alpha = alpha;
            this.beta = beta;
            changePosition = true;
        }
    }

    /*
     * Camera logic on LateUpdate to only update after all character movement logic has been handled.
     */
    void LateUpdate()
    {
        if (cameraEnabled)
        {
            // The press point and offset saved here are shared with the right-button pan below,
            // which overwrites them when it starts.
            if (Input.GetMouseButtonDown(0))
            {
                FirstPosition = Input.mousePosition;
                lastOffset = targetOffset;
            }

            // Mobile zooming movement
            if (Input.touchCount == 2)
            {
                Touch touch1 = Input.GetTouch(0);
                Touch touch2 = Input.GetTouch(1);

                Vector2 touch1Prev = touch1.position - touch1.deltaPosition;
                Vector2 touch2Prev = touch2.position - touch2.deltaPosition;

                float prevMagnitude = (touch1Prev - touch2Prev).magnitude;
                float currentMagnitude = (touch1.position - touch2.position).magnitude;

                float difference = prevMagnitude - currentMagnitude;

                // Fingers moving apart make difference negative and bring the camera closer. The
                // step scales with the current distance, so zoom feels proportional at any range.
                desiredDistance += difference * Time.deltaTime * zoomRate * 0.0085f * Mathf.Abs(desiredDistance);
            }
            // Rotate around the target while the left mouse button is held
            if (Input.GetMouseButton(0) && Input.touchCount != 2)
            {

                // Measured from the press point, not from the previous frame, so holding the
                // cursor still away from that point keeps turning. A drag of 100 px right with
                // xSpeed 5 adds 0.045 degrees per frame.
                Vector2 touchPos = Input.mousePosition - FirstPosition;
                float constante = 0.00009f;
                xDeg += touchPos.x * xSpeed * constante;
                yDeg -= touchPos.y * ySpeed * constante;

                ////////OrbitAngle

                //Clamp the vertical axis for the orbit
                yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
                // set camera rotation 
                desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
                currentRotation = transform.rotation;

                // At 60 fps with zoomDampening 5 the factor is about 0.083, so each frame closes
                // roughly 8% of the remaining turn.
                rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
                transform.rotation = rotation;
            }

            if (changePosition)
            {
                changePosition = false;
                // alpha and beta are radians, turned into degrees. Pitch is shifted down 45°, so
                // beta = π/2 gives yDeg 45.
                xDeg = alpha * Mathf.Rad2Deg;
                yDeg = (beta * Mathf.Rad2Deg) - 45;
                desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
                currentRotation = transform.rotation;

                // A t of 1 returns desiredRotation exactly, so this is an instant snap rather than
                // an ease.
                rotation = Quaternion.Lerp(currentRotation, desiredRotation, 1f);
                transform.rotation = rotation;
            }

            ////////Orbit Position


            //affect the target offset based on horizontal and vertical axis.
            // y = vertical, x = horizontal

            if (pan)
            {
                if (Input.GetMouseButtonDown(1))
                {
                    FirstPosition = Input.mousePosition;
                    lastOffset = targetOffset;
                }
                if (Input.GetMouseButton(1))
                {
                    SecondPosition = Input.mousePosition;
                    delta = SecondPosition - FirstPosition;
                    // A drag of 100 px moves the offset 0.3 units along the camera's own right or
                    // up axis, added to the offset held at press time.
                    targetOffset = lastOffset + (transform.right * delta.x * 0.003f) + (transform.up * delta.y * 0.003f);
                }
            }

            // For smoothing of the zoom, lerp distance
            desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * 3 * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);
            // This keeps zoom between minDistance and maxDistance, so pinch and scroll cannot pass
            // either limit.
            desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
            currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);

            // calculate position based on the new currentDistance 
            position = target.position - (rotation * Vector3.forward * currentDistance);
            // The offset is subtracted, so the camera moves opposite to the offset vector.
            position -= targetOffset;

            if (clamp)
            {
                // Keeps height between 1 and maxDistance and keeps x and z within plus or minus
                // maxDistance. For example, with maxDistance 20 a computed y of 0.4 becomes 1.
                position = new Vector3(Mathf.Clamp(position.x, -maxDistance, maxDistance), Mathf.Clamp(position.y, 1f, maxDistance), Mathf.Clamp(position.z, -maxDistance, maxDistance));
            }
            transform.position = position;



        }

    }


    /// <summary>
    /// Wraps the angle by 360 once when it is outside -360..360, then clamps it. For example, 400
    /// becomes 40, which passes a -80..80 range unchanged.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(angle, min, max);
    }


}
