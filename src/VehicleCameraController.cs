using UnityEngine;

//camera settings class
[System.Serializable]
public class CameraSmoothFollowSettings
{
	//target distance
	public float distance = 10f;

	//camera height from target
	public float height = 5f;

	//view height 
	public float viewHeightRatio = 0.5f;

	//height damping
	[Space (5)]
	public float heightDamping = 2f;

	//rotation damping
	public float rotationDamping = 3f;

	//should we follow target velocity?
	[Space (5)]
	public bool followVelocity = true;

	//velocity damping
	public float velocityDamping = 5f;
}

/// <summary>
/// Camera with four modes; a mode change is picked up in LateUpdate, which resets the smooth-follow
/// state before the new mode runs.
/// </summary>
public class VehicleCameraController : MonoBehaviour
{
	//current camera mode
	public enum Mode
	{
		/// <summary>
		/// Keep this order: changeCamera steps to the next value and wraps from Fixed2 back to
		/// DriverView.
		/// </summary>
		DriverView,
		SmoothFollow,
		Fixed1,
		Fixed2
	}

	//simple third person camera script
	//target object
	public Transform target;

	//target driver view position
	public Transform targetDriverViewPosition;

	//target first fixed view position
	public Transform targetFixed1Position;

	//target second fixed view position
	public Transform targetFixed2Position;

	//camera component transform
	private Transform m_transform;

	//previous camera mode
	private Mode m_prevMode = Mode.SmoothFollow;

	//current camera mode
	public Mode mode = Mode.SmoothFollow;

	//smooth follow camera settings
	public CameraSmoothFollowSettings smoothFollowSettings = new CameraSmoothFollowSettings ();

	//targets last position
	private Vector3 m_smoothLastPos = Vector3.zero;

	//smoothed targets velocity
	private Vector3 m_smoothVelocity = Vector3.zero;

	//smoothed targets angle
	private float m_smoothTargetAngle;


	public RCC_CarControllerV3 carScript;
	Camera mirrorRight;
	Camera mirrorLeft;
	ChangeMat mirrorLC1;
	ChangeMat mirrorLC2;
	Transform mirrorL2;
	public UISprite mirrorRightI;
	public UITexture mirrorRightT;
	void OnEnable(){

		// Needs carScript assigned and these child paths present; only Left Mirror2 may be
		// missing.
		mirrorRight = carScript.transform.Find ("Chassis/Mirrors/Right Mirror").GetComponent<Camera>();
		mirrorLeft = carScript.transform.Find ("Chassis/Mirrors/Left Mirror").GetComponent<Camera>();
		mirrorLC1 = carScript.transform.Find ("Chassis/Left Mirror1").GetComponent<ChangeMat>();
		mirrorL2 = carScript.transform.Find ("Chassis/Left Mirror2");
		if (mirrorL2 != null) {
			mirrorLC2 = mirrorL2.GetComponent<ChangeMat> ();
			mirrorLC2.StartInitialize ();
			mirrorLC2.changeMaterial (false);
		}
		// All mirrors start off; only the driver view switches the left mirror and its materials
		// on.
		mirrorLC1.StartInitialize ();
		mirrorLC1.changeMaterial (false);
		mirrorLeft.enabled = false;
		mirrorRight.enabled = false;
		mirrorRightI.enabled = false;
		mirrorRightT.enabled = false;
		//grab camera transform for caching
		m_transform = GetComponent<Transform>();
		
		//initial reset
		ResetCamera ();
	}

	/// <summary>
	/// Cycles DriverView, SmoothFollow, Fixed1, Fixed2 and back. The car is told true only when
	/// entering DriverView.
	/// </summary>
	public void changeCamera(){
		if (this.mode == VehicleCameraController.Mode.Fixed2) {
			mode = VehicleCameraController.Mode.DriverView;
			carScript.ChangeCam (true);
		}
		else {
			mode = this.mode + 1;
			carScript.ChangeCam(false);
		}
	}

	/// <summary>
	/// Each part is flipped on its own, so they stay in step only because OnEnable sets them all
	/// off.
	/// </summary>
	public void changeMirrors(){
		mirrorRightI.enabled = !mirrorRightI.enabled;
		mirrorRight.enabled = !mirrorRight.enabled;
		mirrorRightT.enabled = !mirrorRightT.enabled;
	}

	/// <summary>
	/// Runs after Update so the camera follows where the car ended up this frame.
	/// </summary>
	void LateUpdate ()
	{

		//check mode changed
		if (mode != m_prevMode) {
		
			//reset
			ResetCamera ();
		
			//remember mode
			m_prevMode = mode;
		}

		//do camera behavior depending on mode
		switch (mode) {
		
			//driver view
			case Mode.DriverView:
			
				DoDriverViewCamera ();
				break;
		
			//smooth follow
			case Mode.SmoothFollow:
			
				DoSmoothFollow ();
				break;
		
			case Mode.Fixed1:
			
				DoFixed1Camera ();
				break;
		
			case Mode.Fixed2:
			
				DoFixed2Camera ();
				break;


		}
	}
	
	//called to reset the camera position and settings
	public void ResetCamera ()
	{
	
		//reset smooth follow values
		ResetSmoothFollow ();
	}

	void DoDriverViewCamera ()
	{
		// Uses the main target when no driver point is set; with neither, nothing moves and the
		// mirrors are left as they were.
		Transform driverTarget = targetDriverViewPosition!=null?targetDriverViewPosition:target;
		if (driverTarget == null)
						return;

		// Mirror state is set again every frame in every mode, not just on a switch.
		mirrorLeft.enabled = true;
		mirrorLC1.changeMaterial (true);
		if (mirrorL2 != null) {
			mirrorLC2.changeMaterial(true);
		}
		//set position if target specified
		m_transform.position = driverTarget.position;
	
		//set rotation if target specified
		m_transform.rotation = driverTarget.rotation;

	 

	}
	void DoFixed1Camera ()
	{
		Transform driverTarget = targetFixed1Position!=null?targetFixed1Position:target;
		if (driverTarget == null)
						return;
		mirrorLC1.changeMaterial (false);
		if (mirrorL2 != null) {
			mirrorLC2.changeMaterial(false);
		}
		mirrorLeft.enabled = false;
		//set position if target specified
		m_transform.position = driverTarget.position;
		
		//set rotation if target specified
		m_transform.rotation = driverTarget.rotation; 
		
	}
	void DoFixed2Camera ()
	{
		Transform driverTarget = targetFixed2Position!=null?targetFixed2Position:target;
		if (driverTarget == null)
						return;
		mirrorLC1.changeMaterial (false);
		if (mirrorL2 != null) {
			mirrorLC2.changeMaterial(false);
		}
		mirrorLeft.enabled = false;
		//set position if target specified
		m_transform.position = driverTarget.position;
		
		//set rotation if target specified
		m_transform.rotation = driverTarget.rotation; 

	}
	//called to reset smooth follow values
	void ResetSmoothFollow ()
	{	
		//no target
		if (target == null) {
						return;
		}
		
		//init position and velocity
		m_smoothLastPos = target.position;
		// Seeds the smoothed velocity along the car's facing, so the heading starts behind the car
		// instead of from a zero vector.
		m_smoothVelocity = target.forward * 2f;
		
		//init angle
		m_smoothTargetAngle = target.eulerAngles.y;
	}

	/// <summary>
	/// Example: distance 10, height 5 and ratio 0.5 put the camera 10 units behind and about 5 up,
	/// looking 2.5 above the target's pivot.
	/// </summary>
	void DoSmoothFollow ()
	{
	 
		//no target
		if (target == null)
			return;
		mirrorLC1.changeMaterial (false);
		if (mirrorL2 != null) {
			mirrorLC2.changeMaterial(false);
		}
		mirrorLeft.enabled = false;
		//get targets current position and calculate velocity
		Vector3 targetPos = target.position;
		// Moving 0.5 units in a 0.02 s frame gives 25 units/s. Below 1 unit/s the heading is held,
		// so a stopped car does not swing the camera.
		Vector3 velocity = (targetPos - m_smoothLastPos) / Time.deltaTime;
		
		//store current position
		m_smoothLastPos = targetPos;
		
		//ignore velocity in y directions, only use XZ
		velocity.y = 0f;
		
		//make sure can normalize
		if (velocity.magnitude > 1.0f) {
			
			//smoothly make velocity follow target velocity
			m_smoothVelocity = Vector3.Lerp (m_smoothVelocity, velocity, smoothFollowSettings.velocityDamping * Time.deltaTime);
			
			//make angle follow velocity after its updated so that we stay behind the target
			m_smoothTargetAngle = Mathf.Atan2 (m_smoothVelocity.x, m_smoothVelocity.z) * Mathf.Rad2Deg;
		}
		
		//if not following velocity then follow the actual targets rotation
		if (!smoothFollowSettings.followVelocity) {
			// Velocity is still smoothed above, so turning followVelocity back on continues from
			// the current state.
			m_smoothTargetAngle = target.eulerAngles.y;
		}
			
		//calculate targets height with the given offset
		float targetHeight = target.position.y + smoothFollowSettings.height;
		
		//setup variables for calculating currentAngle and current height
		float currentAngle = m_transform.eulerAngles.y;
		// Damping works from the camera's own current yaw and height. With rotationDamping 3 at 60
		// fps, each frame closes 5% of the remaining angle.
		float currentHeight = m_transform.position.y;
		
		//smoothly step angle
		currentAngle = Mathf.LerpAngle (currentAngle, m_smoothTargetAngle, smoothFollowSettings.rotationDamping * Time.deltaTime);
		
		//smoothly step height
		currentHeight = Mathf.Lerp (currentHeight, targetHeight, smoothFollowSettings.heightDamping * Time.deltaTime);
		
		//calculate rotation to use in positioning the camera
		Quaternion rotation = Quaternion.Euler (0, currentAngle, 0);
		
		//set camera position to target position
		m_transform.position = target.position;
		
		//back up by calculated distance using calculated rotation
		m_transform.position -= rotation * Vector3.forward * smoothFollowSettings.distance;
		
		//then lift by calculated height
		Vector3 pos = m_transform.position;
		// Only the height is damped; the horizontal offset is exactly distance behind the target
		// every frame.
		pos.y = currentHeight;
		m_transform.position = pos;
		
		//look at the point of interest based on the target's position and the defined viewHeightRatio
		m_transform.LookAt (target.position + Vector3.up * smoothFollowSettings.height * smoothFollowSettings.viewHeightRatio);
	 
	
	}
}
