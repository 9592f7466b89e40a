/*
 * Moves a running AI character with a CharacterController, either along a patrol route taken from
 * the children of `way` or after the player as a chaser. FixedUpdate counts physics ticks and does
 * its work only every `updatesteps` ticks. On each such tick it measures the distance to the
 * player and either despawns the character through makemeremove or runs police checks, escaper
 * raycasts and Navigation. policecheck turns a police unit into a chaser and starts
 * addplayerlocation, which queues the player's positions for Navigation to follow. justspawned
 * must set `spawnmanger` before any despawn, because makemeremove uses it.
 */
using UnityEngine;
using System.Collections;

public class SmartAIPerson2_2 : MonoBehaviour
{
	/// <summary>
	/// Set in Start with an `as` cast, so it is null when the collider is not a
	/// CharacterController. Navigation moves through it.
	/// </summary>
	private CharacterController charaCtrl;
	public float runspeed=5.0f;
	public bool isescaper=false;
	public bool ispolice=false;
	public bool followplayer=false;
	private bool policebroken=false;
	public int policehp=100;
	/// <summary>
	/// Holds policehp as read once in Start, so makemeremove can restore the starting health.
	/// </summary>
	private int policehporg=0;
	public GameObject smoke;
	private bool smokeenabled=false;
	public GameObject policelight;

	public int viewAngle = 50;
	public float viewDistance = 75.0f;
	public float eyeCamHeight = 10.0f;
	public int verticesDivider = 1;
	private int eyeCamlayer;
	private float[] dist;
	private Vector3[] vertices;
	private int activeVerticesCount = 1;
	private int direction = 1;
	private Vector3 offset = Vector3.up;
	
	private GameObject designator;
	private bool objectIsOnSight = false;
	
	// Smart AI Variables Start

	private Camera cam;
	private Transform thisTransform;
	private GameObject[] GUIs;
	private GameObject rays;
	private float[] totalN;
	/// <summary>
	/// Navigation keeps the last target here when none of its branches picks a new one.
	/// </summary>
	Vector3 nextWaypointPosition= Vector3.zero;
	public bool GUIenabled = false;
	public bool agressive;
	/// <summary>
	/// Gates movement in Navigation. A collision with the player or arrested clears it, and standup
	/// sets it again.
	/// </summary>
	bool run=true;
	bool raycasting;
	bool ignoringWaypoint = false;
	float newInputSteer;
	
	public LayerMask raycastLayers;
	int wideRayDistance = 6;
	int tightRayDistance = 12;
	int longRayDistance = 12;
	int sideRayDistance = 3;
	public float maxIgnoreInputSteer = 1f;
	float raycastMultiplier = 0.1f;

	public Transform COM; // Center Of Mass
	public float maxSpeed = 150f;
	public float[] GearRatio;
	public int CurrentGear;
	float engineRPM;
	
	public float driftStiffness = 0.1f;
	public float driftZoneMinSpeed = 15.0f;
	public float EngineTorque = 50.0f;
	public float MaxEngineRPM = 6000.0f;
	public float MinEngineRPM = 1000.0f;
	public float steeringSharpness = 20.0f;
	bool setDefaultStiffness = true;
	
	public float BrakePower;
	public float brakeZone = 50f;
	public float brakeCollider = 1000f;
	public float brakeRaycast = 100f;
	public bool braking;
	bool reversing;
	float defStiffnessF;
	float defStiffnessR;
	bool emergencyBrake;
	
	public GameObject way;
	public int currentWaypoint;
	public System.Collections.Generic.List<Vector3> waypoints = new System.Collections.Generic.List<Vector3>();
	public int nextWaypointPassRadius = 10;
	float inputSteer;
	float inputTorque;
	public int lap=0;
	public int totalWaypointPassed=0;
	
	private float RotationValueFL=0.0f;
	private float RotationValueFR=0.0f;
	private float RotationValueRL=0.0f;
	private float RotationValueRR=0.0f;
	private float randomRange=0.0f;
	
	public GameObject SlipPrefab;
	private GameObject skidAudio;
	public AudioClip skidSound;
	
	public GameObject carbodyc;
	public float updatesteps=1f;
	/// <summary>
	/// Counts FixedUpdate ticks toward `updatesteps`. With updatesteps 3, the work runs on every
	/// third tick.
	/// </summary>
	private float nextstep=0f;
	/// <summary>
	/// Counted in throttled updates, not ticks. With updatesteps 1, policecheck runs every fifth
	/// tick.
	/// </summary>
	private float updatestepspolice=5f;
	private float nextsteppolice=0f;
	private bool policeforcefollow=false;
	public int maxpolicespeed=70;
	public float distan;
	private bool driving = true;
	public spawncar spawnmanger;
	/// <summary>
	/// Makes sure the original tuning values are captured only once.
	/// </summary>
	bool startloaded=false;

	public GameObject playerobj;
	private float orgEngineTorque;
	private float orgsteeringSharpness;
	private float orgupdatesteps;
	public GameObject carbody;
	// Use this for initialization
	void Start () {
		gameObject.name="runner";
		charaCtrl = collider as CharacterController;
		driving=true;
		// Keeps the base torque, steering and step values so makemeremove can undo the chase
		// settings from policecheck and tryotescape.
		if(!startloaded){
			orgEngineTorque=EngineTorque;
			orgupdatesteps=updatesteps;
			orgsteeringSharpness=steeringSharpness;
			policehporg=policehp;
			playerobj=GameObject.Find("player");
			// A random starting count spreads out the throttled ticks of agents spawned together.
			nextstep=Random.Range(0.0f,updatesteps);
			if(Random.Range(0,100)<30){
				}else if(Random.Range(0,100)<60){
				
				}
			startloaded=true;
		}
	}
	
	/// <summary>
	/// Picks the left or right spawn manager, which later receives the despawn and its counter
	/// updates.
	/// </summary>
	public void justspawned(bool left=false){
		if(left){
			spawnmanger=GameObject.Find("WaydirectionsL").GetComponent<spawncar>();
		}else{
			spawnmanger=GameObject.Find("WaydirectionsR").GetComponent<spawncar>();
		}
		driving=true;
	}
	
	/// <summary>
	/// A chaser gets a single waypoint at the player's current position. Any other character
	/// rebuilds the route from the children of `way` in hierarchy order and then moves one
	/// Navigation step at once.
	/// </summary>
	public void updatewaypoints(int startwaypoint=0){
		if(followplayer){
			waypoints.Clear();
			waypoints.Add(playerobj.transform.position);
			currentWaypoint=startwaypoint;
		}else{
			waypoints.Clear();
			currentWaypoint=startwaypoint;
			foreach(Transform child in way.transform)
			{
				waypoints.Add(child.position);
			}
			Navigation();
		}
	}
	
	/// <summary>
	/// After 0.1 s, stops every InvokeRepeating timer, undoes the escaper and police state, zeroes
	/// the rigidbody and returns the object to the spawn manager.
	/// </summary>
	IEnumerator makemeremove(){
		yield return new WaitForSeconds(0.1f);
		CancelInvoke();
		if(isescaper){
			isescaper=false;
			Transform escapemarker=gameObject.transform.FindChild("escapemarker");
			if(escapemarker!=null){
				Destroy(escapemarker.gameObject);
			}
		}
		if(ispolice){
			spawnmanger.currentpolice--;
			policelight.SetActive(false);
			audio.Stop();
			if(followplayer){
				// The follow counter on the WaydirectionsR manager is lowered only while
				// policebroken is false.
				if(!policebroken){
					GameObject.Find("WaydirectionsR").GetComponent<spawncar>().currentpolicefollow--;
				}
				EngineTorque=orgEngineTorque;
				updatesteps=orgupdatesteps;
				steeringSharpness=orgsteeringSharpness;
				// Losing a chaser raises the wanted level by 2 and pays 50. The bar shows
				// wantedlvl/100, so 40 displays as 0.4.
				gamedata.wantedlvl+=2;
				GameObject.Find("wantedbar").GetComponent<UIProgressBar>().value=gamedata.wantedlvl/100.0f;
				StartCoroutine(GameObject.Find("missionmanager").GetComponent<missionmanager>().addroundmoney(50,null,false,true,"Escaped from chaser!"));
			
			}
			followplayer=false;
			policeforcefollow=false;
			smokeenabled=false;
			policebroken=false;
			NGUITools.SetActive(smoke,false);
			policehp=policehporg;
		}
		ignoringWaypoint = false;
		emergencyBrake = false;
		driving=true;
		waypoints.Clear();
		rigidbody.velocity=Vector3.zero;
		rigidbody.angularVelocity=Vector3.zero;
		spawnmanger.currentcars--;
		spawnmanger.desspawn(gameObject);
	}
	
	/// <summary>
	/// A chase starts when the player is within 35 units, or when forced, and the player is also
	/// fast (wheel speed over 25), already wanted, or forced. It then releases the brakes, queues
	/// the player's position, starts the breadcrumb coroutine, the light and the sound, and adds 2
	/// to the wanted level.
	/// </summary>
	public void policecheck(bool ffollow=false){
		// `distan` holds the value from the last throttled FixedUpdate, so it can be one interval
		// old.
		if(distan<35 || ffollow){
			if(Drivetrain.wheelTireVelo>25 || gamedata.wantedlvl>0 ||policeforcefollow || ffollow){
				followplayer=true;
				braking=false;
				GameObject.Find("WaydirectionsR").GetComponent<spawncar>().currentpolicefollow++;
				BrakePower=0;
				EngineTorque=maxpolicespeed;
				waypoints.Clear();
				waypoints.Add(playerobj.transform.position);
				currentWaypoint=0;
				StartCoroutine("addplayerlocation");
				policelight.SetActive(true);
				audio.Play();
				InvokeRepeating("inRandom", 6.0F, 6.0F);
				InvokeRepeating("CancelReversing", 5.0F, 5.0F);
				gamedata.wantedlvl+=2;
				if(GameObject.Find("wantedbar")){
					GameObject.Find("wantedbar").GetComponent<UIProgressBar>().value=gamedata.wantedlvl/100.0f;
				}			
			}
		}	
	}	
	
	/// <summary>
	/// `speed` sets both torque and runspeed, and runspeed is what Navigation moves by. updatesteps
	/// 1 makes the character act every tick.
	/// </summary>
	public void tryotescape(float speed,float steering, int eHP){
		Debug.Log("escaper spawned ");
		EngineTorque=speed;
		runspeed=speed;
		steeringSharpness=steering;
		policehp=eHP;
		isescaper=true;
		updatesteps=1f;
		GameObject esmarker=(GameObject)Instantiate (Resources.Load("escapemarker"));
		esmarker.transform.parent=gameObject.transform;
		// makemeremove finds and destroys the marker by this name.
		esmarker.name="escapemarker";
		esmarker.transform.localPosition=Vector3.zero;
		InvokeRepeating("inRandom", 6.0F, 6.0F);
		InvokeRepeating("CancelReversing", 5.0F, 5.0F);
	}
	
	void FixedUpdate () {
		nextstep++;
		if(updatesteps<=nextstep && playerobj!=null){
			Vector3 fromPlayer=(transform.position - playerobj.transform.position).normalized;
			distan=Vector3.Distance(gameObject.transform.position,playerobj.transform.position);
			// A negative dot product means the character is behind the direction the player faces.
			// Ordinary traffic more than 45 units behind is removed.
			if(Vector3.Dot (fromPlayer, playerobj.transform.forward) < 0.0f && distan>45f && !followplayer && !isescaper){
				StartCoroutine("makemeremove");
			}else if(distan>160f && !isescaper || followplayer && Vector3.Dot (fromPlayer, playerobj.transform.forward) < 0.0f && distan>120f && !isescaper){
				StartCoroutine("makemeremove");
			}else{
				// The counter resets only on this branch.
				nextstep=0f;
				if(driving){
					if(ispolice){
						nextsteppolice++;
						if(updatestepspolice<=nextsteppolice){
							nextsteppolice=0f;
							if(!followplayer){
								policecheck();	
							}
						}
					}
					if(isescaper){
						FixedRaycasts();
					}
					Navigation();
					
					// Keeps inputSteer within [-2, 2] and raycastMultiplier within [0.1, 2].
					if (inputSteer > 2){
						inputSteer = 2;
					}
					if (inputSteer < -2){
						inputSteer = -2;
					}
					if (raycastMultiplier > 2){
						raycastMultiplier = 2;
					}
					if (raycastMultiplier < 0.1f){
						raycastMultiplier = 0.1f;
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Once a second while chasing, adds the player's position if it is over 39 units away and
	/// fewer than 25 points are queued, then starts itself again. It stops once followplayer is
	/// false.
	/// </summary>
	IEnumerator addplayerlocation(){
		yield return new WaitForSeconds(1f);
		if(followplayer){
			if(distan>39f && waypoints.Count<25){
				waypoints.Add(playerobj.transform.position);
			}
			StartCoroutine("addplayerlocation");
		}
	}
	
	/// <summary>
	/// Picks a target in this order: within 40 units of the player, it clears the queue and heads
	/// straight for the player. A more distant chaser heads for the oldest queued point. Otherwise
	/// it heads for waypoints[currentWaypoint] when that index exists.
	/// </summary>
	void Navigation(){
		if(distan<40f && followplayer){
			if(waypoints.Count>0){
				waypoints.Clear();			
			}
			nextWaypointPosition = new Vector3(playerobj.transform.position.x, transform.position.y, playerobj.transform.position.z);
		}else if(followplayer){
			if(waypoints.Count==0){
				waypoints.Add(playerobj.transform.position);	
			}
				nextWaypointPosition = new Vector3(waypoints[0].x, transform.position.y, waypoints[0].z);
		}else if(waypoints.Count>(currentWaypoint)){
			nextWaypointPosition = new Vector3(waypoints[currentWaypoint].x, transform.position.y, waypoints[currentWaypoint].z);
		}
		// The target is flattened to the character's own height, so LookAt only turns it around
		// the vertical axis.
		Vector3 target=nextWaypointPosition;
		target.y=transform.position.y;
		Vector3 dir = target - transform.position;
		transform.LookAt(nextWaypointPosition);
		
		Debug.Log("nway "+nextWaypointPosition+" "+dir+" "+target+" "+transform.position);
		if(run){
			// runspeed 5 with deltaTime 0.02 moves 0.1 units per call. Since this runs only on
			// throttled ticks, a larger updatesteps slows the character down.
			charaCtrl.Move(dir.normalized*runspeed * Time.deltaTime);
		}
		
		if (!charaCtrl.isGrounded)
		{
		// Pulls the character down at 3 units per second while it is off the ground.
		charaCtrl.Move(-Vector3.up*Time.deltaTime*3);
		}
		// On arrival within 0.5 units, a distant chaser removes the point it reached, and a
		// patroller moves to the next index.
		if(dir.magnitude<0.5f){
			if(followplayer && distan>39f){
				waypoints.RemoveAt(0);
			}else{
				currentWaypoint++;
			}
			// Wraps the patrol index back to 0 after the last point, or when the list has become
			// shorter.
			if(currentWaypoint>=waypoints.Count){
				currentWaypoint=0;
				
			}
		}
	}
	
	/// <summary>
	/// When the player hits a running character, it plays the fall animation, shows a hint and
	/// stands up again after 3 s.
	/// </summary>
	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.name=="player"){
			if(run){
				animation.CrossFade("fall");	
				run=false;
				GameObject.Find("missionmanager").GetComponent<missionmanager>().showinfo("Step out of the car to arrest the criminal.");
				StartCoroutine("standup");
			}
		}
	}
	
	/// <summary>
	/// Uses the same fall as a collision but does not start standup.
	/// </summary>
	public void arrested(){
		animation.CrossFade("fall");	
		run=false;
	}
	
	IEnumerator standup(){
		yield return new WaitForSeconds(3);
		animation.CrossFade("run");	
		run=true;
	}

	/// <summary>
	/// Every 6 s, chasers and escapers draw a new offset in [-0.3, 0.3].
	/// </summary>
	void inRandom(){
		if(followplayer || isescaper){
			randomRange = Random.Range(-0.3f,0.3f);
		}
	}
	
	void CancelReversing(){
		if(followplayer || isescaper){
			reversing = false;
		}
	}
	
	/// <summary>
	/// Casts four rays from 0.7 units above the origin: two wide rays at ±25° over 6 units and two
	/// tight rays at ±7° over 12 units. A hit on the +angle side adds a negative amount and a hit
	/// on the −angle side a positive one, and nearer hits add more. A wide hit at 2 units with
	/// multiplier 0.1 gives -10/2*0.1 = -0.5. inputSteer is set to the running sum after each hit
	/// and stays unchanged when nothing is hit.
	/// </summary>
	void FixedRaycasts () {
		if (newInputSteer < -2){
			newInputSteer = -2;
		}
		if (newInputSteer > 2){
			newInputSteer = 2;
		}
		
		bool tightFrontLeft=false;
		bool tightFrontRight=false;
		bool wideFrontLeft=false;
		bool wideFrontRight=false;
		
		Vector3 rayDirection = transform.TransformDirection (Vector3.forward);
		
		RaycastHit rayHit;
		
		float wideRay01 = 0.0f;
		float wideRay02 = 0.0f;
		float tightRay01 = 0.0f;
		float tightRay02 = 0.0f;
		
		Vector3 sensorPos = transform.TransformPoint(0.0f, 0.7f, 0.0f);

		Debug.DrawRay(sensorPos, Quaternion.AngleAxis(25, transform.up) * rayDirection * wideRayDistance, Color.white);
		Debug.DrawRay(sensorPos, Quaternion.AngleAxis(-25, transform.up) * rayDirection * wideRayDistance, Color.white);
		Debug.DrawRay(sensorPos, Quaternion.AngleAxis(7, transform.up) * rayDirection * tightRayDistance, Color.white);
		Debug.DrawRay(sensorPos, Quaternion.AngleAxis(-7, transform.up) * rayDirection * tightRayDistance, Color.white);
		Debug.DrawRay(sensorPos, Quaternion.AngleAxis(0, transform.up) * rayDirection * longRayDistance, Color.white);
		
		if (Physics.Raycast(sensorPos, Quaternion.AngleAxis(25, transform.up) * rayDirection, out rayHit, (wideRayDistance), raycastLayers)){
			Debug.DrawRay (sensorPos, Quaternion.AngleAxis(25, transform.up) * rayDirection  * (wideRayDistance), Color.red);

			wideRay01 = (-10/ rayHit.distance) * raycastMultiplier;
			inputSteer = wideRay01 + tightRay01 + tightRay02 + wideRay02;
			wideFrontRight = true;
		}else{
			wideRay01 = 0.0f;
			wideFrontRight=false;
		}
			
		if (Physics.Raycast(sensorPos, Quaternion.AngleAxis(-25, transform.up) * rayDirection, out rayHit, (wideRayDistance), raycastLayers)){
			Debug.DrawRay (sensorPos, Quaternion.AngleAxis(-25, transform.up) * rayDirection  * (wideRayDistance), Color.red);

			wideRay02 = (10/ rayHit.distance) * raycastMultiplier;
			inputSteer = wideRay01 + tightRay01 + tightRay02 + wideRay02;
			wideFrontLeft =true;
		}else{
			wideRay02 = 0.0f;
			wideFrontLeft=false;
		}
			
		if (Physics.Raycast(sensorPos, Quaternion.AngleAxis(7, transform.up) * rayDirection, out rayHit, (tightRayDistance), raycastLayers)){
			Debug.DrawRay (sensorPos, Quaternion.AngleAxis(7, transform.up) * rayDirection  * (tightRayDistance), Color.red);

			tightRay01 = (-8/ rayHit.distance) * raycastMultiplier;
			inputSteer = wideRay01 + tightRay01 + tightRay02 + wideRay02;
			tightFrontRight = true;
		}else{
			tightRay01 = 0.0f;
			tightFrontRight=false;
		}
			
		if (Physics.Raycast(sensorPos, Quaternion.AngleAxis(-7, transform.up) * rayDirection, out rayHit, (tightRayDistance), raycastLayers)){
			Debug.DrawRay (sensorPos, Quaternion.AngleAxis(-7, transform.up) * rayDirection  * (tightRayDistance), Color.red);

			tightRay02 = (8/ rayHit.distance) * raycastMultiplier;
			inputSteer = wideRay01 + tightRay01 + tightRay02 + wideRay02;
			tightFrontLeft = true;
		}else{
			tightRay02 = 0.0f;
			tightFrontLeft=false;
		}
	}
	
	/// <summary>
	/// Ordinary traffic that is driving brakes with brakeZone power. Chasers, escapers and
	/// characters that are not driving have their brakes released.
	/// </summary>
	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "BrakeZone" && !followplayer && driving && !isescaper){
			braking = true;
			BrakePower = brakeZone;
		}else if (other.gameObject.tag == "BrakeZone"){
			braking = false;
			BrakePower = 0;
		}
	}

	/// <summary>
	/// Leaving a brake zone releases the brakes. Leaving any trigger sets setDefaultStiffness.
	/// </summary>
	void OnTriggerExit (Collider other) {
		if (other.gameObject.tag == "BrakeZone"){
			braking = false;
			BrakePower = 0;
		}
		setDefaultStiffness = true;
	}
	
}
