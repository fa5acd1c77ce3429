/*
 * Moves a camera smoothly to a point behind and above a chosen object and turns it toward that
 * object. Setting lookAtObject while navigation is enabled computes the goals once. Later frames
 * ease the position and rotation toward them until each is close enough. Vector3.zero in
 * moveCameraTo or lookAtCamera means that goal is finished.
 */
using UnityEngine;

public class NavigateToPoint : MonoBehaviour {

	public GameObject lookAtObject;

	Camera3DController cam;
	Quaternion toRotation;
	public float distance = 6.0f;
	public bool navigationEnabled=false;
	public Vector3 moveCameraTo=Vector3.zero;
	public Vector3 lookAtCamera=Vector3.zero;

	void Start () {
		cam = GetComponent<Camera3DController>();
	}

    public void enableNavigation(bool ena)
    {
        navigationEnabled = ena;
    }
    
	void Update () {
       
        if(navigationEnabled)
        {
            if(lookAtObject!=null)
            {
                // The orbit controller is switched off so it does not fight the movement done
                // here.
                GetComponent<Camera3DController>().enabled=false;

                // The goal is found by moving a temporary copy in the object's own space. With
                // distance 6 it goes 6 up and 15 back, and the copy is destroyed afterwards.
                GameObject dummyObject =  Instantiate(lookAtObject);
                dummyObject.transform.rotation = lookAtObject.transform.rotation;
                dummyObject.transform.position = lookAtObject.transform.position;
                dummyObject.transform.Translate(new Vector3(0,distance,-distance*2.5f));

                moveCameraTo= dummyObject.transform.position;
                lookAtCamera = lookAtObject.transform.position;

                Destroy(dummyObject);

                cam.targetOffset = Vector3.zero;

            	cam.target.transform.position = lookAtObject.transform.position;
            	cam.position=moveCameraTo;
                // toRotation still holds the value computed on an earlier frame, because it is
                // only updated further down.
                cam.desiredRotation = toRotation;

                lookAtObject = null;
            }

            float m = 0; //save distance moveCameraTo
            if(moveCameraTo!=Vector3.zero)
            {
                // Covers a fraction 2 × deltaTime of the remaining distance each frame, so the
                // motion slows as it nears the goal. It stops once within 1 unit.
                transform.position = Vector3.Lerp(transform.position, moveCameraTo, 2 * Time.deltaTime);
                m=System.Math.Abs(Vector3.Distance(transform.position,moveCameraTo));
                if(m < 1)
                {
                    moveCameraTo = Vector3.zero;
                }
            }

            if(lookAtCamera!=Vector3.zero)
            {
                Vector3 desiredLookAt = lookAtCamera - transform.position;
                toRotation = Quaternion.LookRotation(desiredLookAt);        

                transform.rotation = Quaternion.Lerp(transform.rotation, toRotation, 2 * Time.deltaTime);
                
                // The rotation goal is cleared only when it is within 1 degree and no move is
                // pending. m stays 0 when moveCameraTo is already cleared.
                if(System.Math.Abs(Quaternion.Angle(transform.rotation, toRotation)) < 1 && m < 1)
                {
                    
                    lookAtCamera = Vector3.zero;
                }
            }
        }
	}
	
	void LateUpdate()
	{
		
	}
	

}
