/*
 * Drives one AI car in one of two styles, chosen by SetMode. In Traffic mode each Update reads the
 * controller speed, steers toward TSNavigation's current waypoint and builds a brake value from
 * several sources: lane and corner speed limits, players caught by the trigger sensor, and a
 * look-ahead pass that claims TSPoints by writing this car into their reservationID and
 * carwhoReserved. The result goes to SimpleCarController through one reused InputCar. In Chaser
 * and FollowPath modes a child NavMeshAgent, which only plans, supplies the desired direction,
 * side raycasts add avoidance steering, and ApplyTorques writes gas, steer and brake straight to
 * the controller. Awake must cache the AboutCar parts before any other member runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof (TSNavigation))]
public class TSTrafficAI : MonoBehaviour
{
	public delegate void SetInputCar(InputCar inputCar);

	public delegate void GetOutputCar(ref OutputCar outputCar);

	/// <summary>
	/// Update acts only on Traffic, Chaser and FollowPath; Evader and None match no case there, so
	/// the car gets no new input each frame.
	/// </summary>
	public enum AIMode
	{
		Traffic,
		Chaser,
		Evader,
		FollowPath,
		None
	}

	/// <summary>
	/// A passed point whose speed limit is below the lane maximum, kept with its squared distance
	/// to the car. GetBrakeForCorners refreshes that distance every frame.
	/// </summary>
	public struct TSBrakeSpeeds
	{
		public float distance;

		public TSPoints point;
	}

	/// <summary>
	/// In Chaser and FollowPath modes, ApplyTorques scales gas down when the speed nears
	/// maximumSpeed.
	/// </summary>
	public bool limitSpeed;

	[HideInInspector]
	public TSNavigation NavigateToWaypoints;

	private bool ramming;

	/// <summary>
	/// Written only by SetMode and read by Update to pick the driving style.
	/// </summary>
	private AIMode behaviorSelector;

	private SimpleCarController carController;

	[HideInInspector]
	public Transform movementTarget;

	/// <summary>
	/// Helper transform created in Awake. The Vector3 overloads of SetTarget and SetChaseTarget
	/// move it so that a bare position can serve as movementTarget.
	/// </summary>
	private Transform chaseTargetV3;

	private WayPointsPathData waypoints;

	/// <summary>
	/// Index into waypoints.Path of the point currently targeted in FollowPath mode.
	/// </summary>
	private int currentWPPoint;

	/// <summary>
	/// Avoidance steer summed by FixedRaycasts. Navigation reads it before FixedRaycasts resets it,
	/// so it always holds the previous frame's hits.
	/// </summary>
	private float newInputSteer;

	private bool raycasting;

	/// <summary>
	/// Seconds spent revving without moving; Resetting turns it into a spell in reverse gear.
	/// </summary>
	private float resetTime;

	private float steerInput;

	private float motorInput;

	private float brakeInput;

	private bool inTargetPoint;

	/// <summary>
	/// Set by FixedRaycasts when avoidance steer exceeds 0.5 either way. Navigation then drops the
	/// navmesh steer and uses the avoidance steer alone.
	/// </summary>
	public bool ignoreWaypointNow;

	/// <summary>
	/// When true, coming within stopDistance of the target brings the car to a full stop with the
	/// handbrake instead of moving on.
	/// </summary>
	public bool isNextPointFinal;

	public bool doNotReset;

	private NavMeshAgent navigator;

	private GameObject navigatorObject;

	private int defaultLayer;

	private string defaultTag;

	/// <summary>
	/// -1 sets every bit, so the avoidance rays test all layers by default.
	/// </summary>
	public LayerMask obstacleLayers = -1;

	public int wideRayLength = 20;

	public int tightRayLength = 20;

	public int sideRayLength = 3;

	public float maximumSpeed = 100f;

	public bool smoothedSteer = true;

	public TSLaneInfo.VehicleType myVehicleType = TSLaneInfo.VehicleType.Light;

	public bool showDebug;

	/// <summary>
	/// Radius around movementTarget inside which Navigation stops, moves to the next path point or
	/// sets ramming.
	/// </summary>
	public float stopDistance = 8f;

	/// <summary>
	/// LookAheadDistance = 2 + speed * 0.33 * clamp(speed / 150, 0.1, 1). For speed 30 the factor
	/// is 0.2, giving 2 + 30 * 0.33 * 0.2 = 3.98.
	/// </summary>
	private const float LOOKAHEAD_FACTOR = 0.33f;

	public const float LOOKAHEAD_CONST = 2f;

	/// <summary>
	/// Distance needed to slow to the speed of the car ahead, plus lengthMargin. Recomputed by
	/// GetMaxLockAheadDistance.
	/// </summary>
	public float maxLockaheadDistance;

	/// <summary>
	/// Distance needed to stop completely, plus half the car depth and lengthMargin.
	/// </summary>
	public float maxLockaheadDistanceFullStop;

	[HideInInspector]
	public Rigidbody Rigid;

	[HideInInspector]
	public float carDepth;

	[HideInInspector]
	public float carWidth;

	[HideInInspector]
	public float carHeight;

	[HideInInspector]
	public TSLaneConnector currentConnector;

	[HideInInspector]
	public TSLaneConnector nextConnectorInstance;

	/// <summary>
	/// Index into NavigateToWaypoints.nextTrackPath of the lane or connector entry the reservation
	/// pass is walking.
	/// </summary>
	[HideInInspector]
	public int nextPathIndex;

	[HideInInspector]
	public int lane;

	/// <summary>
	/// Index of the next point to claim inside the current nextTrackPath entry. GetCurrentPoint
	/// resets it to 0 when it moves to a new entry.
	/// </summary>
	[HideInInspector]
	public int previousWaypointCurve;

	/// <summary>
	/// Time.time of the last lane change or overtake attempt, used to space such attempts apart.
	/// </summary>
	[HideInInspector]
	public float changeLaneTime;

	/// <summary>
	/// Length of road claimed ahead, summed from distanceToNextPoint. GetBrake stops claiming once
	/// this exceeds its minimum and more than one point is held.
	/// </summary>
	[HideInInspector]
	public float segDistance;

	[HideInInspector]
	public List<TSBrakeSpeeds> brakeSpeeds = new List<TSBrakeSpeeds>();

	/// <summary>
	/// Point under consideration by the reservation pass. After the pass it is the first point that
	/// could not be claimed.
	/// </summary>
	[HideInInspector]
	public TSPoints currenPoint = new TSPoints();

	/// <summary>
	/// Also the minimum forward offset that look-ahead targets are clamped to.
	/// </summary>
	public const float DistanceBetweenWaypoints = 2f;

	[HideInInspector]
	public bool forcedRespawn;

	/// <summary>
	/// Trigger box sized in Start. It feeds OnTriggerStay and OnTriggerExit and is the shape swept
	/// by the box cast in GetNearestPlayerDistance.
	/// </summary>
	public BoxCollider playerSensor;

	public float playerSensorWidthMultiplier = 1.2f;

	/// <summary>
	/// Extra distance added to both look-ahead values. In CheckIfNeedsToBrake it is also the length
	/// of the brake ramp.
	/// </summary>
	public float lengthMargin = 5f;

	/// <summary>
	/// Yaw offsets of the six avoidance rays, turned about the car's up axis from forward. Positive
	/// angles point to the right.
	/// </summary>
	private static float[] angles = new float[6] { 25f, -25f, 7f, -7f, 90f, -90f };

	/// <summary>
	/// The same six rays turned by a further 180 degrees, used while reverseGear is on.
	/// </summary>
	private static float[] angles2 = new float[6] { 205f, -205f, 187f, -187f, 270f, -270f };

	/// <summary>
	/// Steer weight per ray, matched by index to angles and angles2. A hit on the right (positive
	/// angle) pushes the steer left, and the near-forward 7 degree rays weigh twice as much as the
	/// 25 degree rays.
	/// </summary>
	private static float[] lerp_Steer = new float[6] { -0.5f, 0.5f, -1f, 1f, -1f, 1f };

	/// <summary>
	/// In Traffic mode, replaces the lane maximum with speedLimit as the throttle target.
	/// </summary>
	public bool isSpeedLimited;

	public float speedLimit = 60f;

	public float LookAheadDistance;

	[HideInInspector]
	public float carSpeed;

	private Transform _wheelsCenter;

	private Transform myTransform;

	private float currentSpeedSqr;

	/// <summary>
	/// 0.4 times gravity's magnitude. With gravity at -9.81 this gives 3.924, so the default
	/// speedLimit of 60 yields absMaxLookahead = 60 / 3.924 ≈ 15.3.
	/// </summary>
	private float brakeDeceleration;

	private float brake;

	private float throttle;

	private float steering;

	/// <summary>
	/// Seconds of forced braking left after a player leaves the sensor or is hit by the box cast.
	/// Counted down in CheckIfNeedsToBrake.
	/// </summary>
	private float stopTimer;

	private bool isUpSideDown;

	/// <summary>
	/// True while a Player- or Wreck-tagged collider stays close inside the sensor.
	/// </summary>
	private bool fullStop;

	private float upSideDownTimer;

	private float halfCarWidth;

	private float halfCarDepth;

	/// <summary>
	/// Player and wreck transforms currently inside the sensor. GetNearestPlayerDistance prunes
	/// null, destroyed and inactive entries.
	/// </summary>
	private List<Transform> players = new List<Transform>(10);

	private float myLaneOffset;

	/// <summary>
	/// Squared speed of the car holding the point ahead; zeroed whenever this car claims a point.
	/// GetMaxLockAheadDistance reads it on the next frame.
	/// </summary>
	private float nextCarSpeedSqr;

	/// <summary>
	/// Brake value built up during one GetBrake call. It can exceed 1; controllerAI clamps it.
	/// </summary>
	private float returningValue;

	private float sqrMaxLockaheadDistance;

	/// <summary>
	/// Whether the near points of currentConnector are already held, so TryToReservePoint reserves
	/// them only once per connector.
	/// </summary>
	private bool reservedConnector;

	/// <summary>
	/// Guards OnFinishedPath so it is raised only when finalStop first becomes true.
	/// </summary>
	private bool finalStop;

	public bool cyclicRoute;

	private AboutCar carInfo;

	/// <summary>
	/// Shared by all instances; -100 marks the layer as not yet looked up.
	/// </summary>
	private static int playerSensorLayer = -100;

	/// <summary>
	/// Maximum speed of the lane being planned, set by GetMaxSpeed at the start of every GetBrake.
	/// </summary>
	private float MAXSPEED = float.MaxValue;

	/// <summary>
	/// Depth of the sensor box and range of the player box cast.
	/// </summary>
	private float absMaxLookahead;

	/// <summary>
	/// Minimum seconds between lane change attempts made while braking for a blocked point.
	/// </summary>
	private float timerForChangeLane = 5f;

	private InputCar inputCar = new InputCar();

	private OutputCar outputCar = default(OutputCar);

	public event Action OnStoppedChasing;

	public event Action OnFinishedPath;

	/// <summary>
	/// Unity calls Awake before OnEnable, so carInfo is already set when this subscribes.
	/// </summary>
	private void OnEnable()
	{
		carInfo.Details.OnChangeChasePlayer += OnChangeChase;
	}

	private void OnDisable()
	{
		carInfo.Details.OnChangeChasePlayer -= OnChangeChase;
	}

	/// <summary>
	/// Switching chase on targets the player's controlled object. Switching it off selects None,
	/// after which Update no longer drives the car.
	/// </summary>
	private void OnChangeChase(bool state)
	{
		if (state)
		{
			SetMode(AIMode.Chaser);
			SetChaseTarget(CurrentPlayer.CurrentObjectPlayerControl);
		}
		else
		{
			SetMode(AIMode.None);
		}
	}

	private void Awake()
	{
		// Created without a parent, so it is not destroyed with the car; OnDestroy removes it.
		chaseTargetV3 = new GameObject(base.gameObject+"_Chase").transform;
		// The layer name is looked up once for all instances.
		if (playerSensorLayer == -100)
		{
			playerSensorLayer = LayerMask.NameToLayer("Ignore Raycast");
		}
		carInfo = GetComponent<AboutCar>();
		// Kept so that SetGridOff can undo the tag and layer that Activenavigator applies.
		defaultTag = base.tag;
		defaultLayer = base.gameObject.layer;
		myTransform = carInfo.TF;
		NavigateToWaypoints = carInfo.Navigation;
		// The car's own transform is the reference for look-ahead and distance checks.
		_wheelsCenter = myTransform;
		Rigid = carInfo.RB;
		carDepth = carInfo.DetailsVehicle.VehicleSize.z;
		carWidth = carInfo.DetailsVehicle.VehicleSize.x;
		carHeight = carInfo.DetailsVehicle.VehicleSize.y;
		carController = carInfo.Controller;
	}

	/// <summary>
	/// Removes the chase helper object, which would otherwise outlive the car.
	/// </summary>
	private void OnDestroy()
	{
		if (chaseTargetV3 != null)
		{
			GameObject chaseTarget = chaseTargetV3.gameObject;
			if (!chaseTarget.IsDestroyed())
			{
				UnityEngine.Object.Destroy(chaseTarget);
			}
		}
	}

	private void Start()
	{
		// Deceleration for all stopping-distance maths, then the longest stop needed from
		// speedLimit.
		brakeDeceleration = 0.4f * (0f - Physics.gravity.y);
		absMaxLookahead = speedLimit / brakeDeceleration;
		if ((bool)playerSensor)
		{
			playerSensor.isTrigger = true;
			// The box is car width × 1.2 wide, car height tall and absMaxLookahead deep. Its
			// centre sits half that depth ahead, so it reaches forward from the car's origin.
			Vector3 size = new Vector3(carWidth * playerSensorWidthMultiplier, carHeight, absMaxLookahead);
			playerSensor.size = size;
			playerSensor.center = new Vector3(0f, carHeight * 0.5f, absMaxLookahead * 0.5f);
			playerSensor.gameObject.layer = playerSensorLayer;
		}
		halfCarWidth = carWidth / 2f;
		halfCarDepth = carDepth / 2f;
		CarLifeControl component = GetComponent<CarLifeControl>();
		if (component != null)
		{
			// On death, SetGridOff releases every point and connector this car holds.
			component.OnDeath += SetGridOff;
		}
		carController.AIController = true;
		// Covers a Chaser mode chosen before Start. Normally SetMode creates the navigator through
		// Activenavigator.
		if (behaviorSelector == AIMode.Chaser && navigator == null)
		{
			createNavigator();
		}
	}

	/// <summary>
	/// Runs after the reservation pass. It acts only if currenPoint belongs to another car or a
	/// player stop is active. It then raises returningValue by how far inside braking range the
	/// obstacle is, and may start a lane change or overtake.
	/// </summary>
	private void CheckIfNeedsToBrake()
	{
		if (currenPoint.reservationID != NavigateToWaypoints.myID || fullStop || stopTimer > 0f)
		{
			// Forward distance to the point in car space, less half the depth plus 2.
			float distanceToPoint = myTransform.InverseTransformPoint(currenPoint.point).z - (halfCarDepth - 2f);
			// The car holding the point counts only when no player stop is active and the current
			// connector, if any, is not held by a traffic light.
			if (!fullStop && !(stopTimer > 0f) && (bool)currenPoint.carwhoReserved && (currentConnector == null || (!currentConnector.connectorReservedByTrafficLight && currentConnector != null)))
			{
				nextCarSpeedSqr = currenPoint.carwhoReserved.currentSpeedSqr;
				// If this car is overtaking and a second has passed since the last lane move, it
				// returns to its lane and brakes fully. The assignment replaces anything built up
				// so far.
				if (NavigateToWaypoints.overTaking && Time.time - changeLaneTime > 1f)
				{
					changeLaneTime = Time.time;
					NavigateToWaypoints.LaneChange(false);
					returningValue = 1f;
					return;
				}
				if (currenPoint.carwhoReserved.NavigateToWaypoints.overTaking)
				{
					returningValue = 1f;
					return;
				}
				// Bumper gap is the centre distance minus both half depths. At 12 apart with
				// depths 4 and 4 the gap is 8, which wins if it is nearer than the point.
				Vector3 toCar = currenPoint.carwhoReserved.myTransform.position - myTransform.position;
				float distanceToCar = toCar.magnitude - halfCarDepth - currenPoint.carwhoReserved.carDepth / 2f;
				if (distanceToCar < distanceToPoint)
				{
					distanceToPoint = distanceToCar;
				}
			}
			else
			{
				// With no car ahead the target speed is 0, and any player stop timer counts down
				// here.
				nextCarSpeedSqr = 0f;
				if (stopTimer > 0f && !fullStop)
				{
					stopTimer -= TimeManager.TimeDeltaTime;
					if (stopTimer < 0f)
					{
						stopTimer = 0f;
					}
				}
			}
			if (distanceToPoint < maxLockaheadDistance + lengthMargin || fullStop || stopTimer > 0f)
			{
				if (currenPoint.reservationID != 0 || fullStop || stopTimer > 0f)
				{
					// A lane move is tried during any player stop, or when the point is more than
					// half a car away, the car is not on a connector and timerForChangeLane has
					// passed.
					if (fullStop || stopTimer > 0f || (distanceToPoint > halfCarDepth && !NavigateToWaypoints.travelingOnConector && Time.time - changeLaneTime > timerForChangeLane))
					{
						changeLaneTime = Time.time;
						if (NavigateToWaypoints.lanes.Length != 0 && NavigateToWaypoints.currentLane < NavigateToWaypoints.lanes.Length)
						{
							TSLaneInfo tSLaneInfo = NavigateToWaypoints.lanes[NavigateToWaypoints.currentLane];
							if (tSLaneInfo.points.Length != 0 && NavigateToWaypoints.currentWaypoint < tSLaneInfo.points.Length)
							{
								TSPoints tSPoints = tSLaneInfo.points[NavigateToWaypoints.currentWaypoint];
								if (tSPoints.leftParalelLaneIndex != -1 && tSLaneInfo.laneLinkLeft > -1 && tSLaneInfo.laneLinkLeft < NavigateToWaypoints.lanes.Length)
								{
									// If the left lane names this lane as its right link, the car
									// changes into it. If it names this lane as its left link, the
									// car may start overtaking, but only when not already
									// overtaking, below MAXSPEED and the blocker is not
									// overtaking.
									if (NavigateToWaypoints.lanes[tSLaneInfo.laneLinkLeft].laneLinkRight == NavigateToWaypoints.currentLane)
									{
										NavigateToWaypoints.LaneChange(true);
									}
									else if (!NavigateToWaypoints.overTaking && NavigateToWaypoints.lanes[tSLaneInfo.laneLinkLeft].laneLinkLeft == NavigateToWaypoints.currentLane && carSpeed < MAXSPEED && (currenPoint.carwhoReserved == null || !currenPoint.carwhoReserved.NavigateToWaypoints.overTaking))
									{
										NavigateToWaypoints.OverTaking(true);
									}
								}
							}
							// The right side is checked the same way, using LaneChange(false) and
							// OverTaking(false).
							tSLaneInfo = NavigateToWaypoints.lanes[NavigateToWaypoints.currentLane];
							if (tSLaneInfo.points.Length != 0 && NavigateToWaypoints.currentWaypoint < tSLaneInfo.points.Length)
							{
								TSPoints tSPoints2 = tSLaneInfo.points[NavigateToWaypoints.currentWaypoint];
								if (tSPoints2.rightParalelLaneIndex != -1 && tSLaneInfo.laneLinkRight > -1 && tSLaneInfo.laneLinkRight < NavigateToWaypoints.lanes.Length)
								{
									if (NavigateToWaypoints.lanes[tSLaneInfo.laneLinkRight].laneLinkLeft == NavigateToWaypoints.currentLane)
									{
										NavigateToWaypoints.LaneChange(false);
									}
									else if (!NavigateToWaypoints.overTaking && NavigateToWaypoints.lanes[tSLaneInfo.laneLinkRight].laneLinkRight == NavigateToWaypoints.currentLane && carSpeed < MAXSPEED && (currenPoint.carwhoReserved == null || !currenPoint.carwhoReserved.NavigateToWaypoints.overTaking))
									{
										NavigateToWaypoints.OverTaking(false);
									}
								}
							}
						}
					}
				}
				if (currenPoint.reservationID != NavigateToWaypoints.myID)
				{
					// Ramp from 0 at maxLockaheadDistance + lengthMargin up to 1 at
					// maxLockaheadDistance. With a look-ahead of 10 and a margin of 5, a distance
					// of 12.5 gives 0.5 and a distance of 5 gives 2. The max keeps higher earlier
					// values.
					returningValue = Mathf.Max(1f - ((((distanceToPoint < 0f) ? 0f : distanceToPoint) - maxLockaheadDistance) / lengthMargin), returningValue);
				}
			}
		}
	}

	/// <summary>
	/// Records each claimed point whose limit is below MAXSPEED in brakeSpeeds, with its squared
	/// distance, so GetBrakeForCorners can brake for it on later frames.
	/// </summary>
	private void CheckPointSpeed()
	{
		float maxSpeedLimit = currenPoint.maxSpeedLimit;
		if (maxSpeedLimit < MAXSPEED)
		{
			Vector3 position = myTransform.position;
			position.x -= currenPoint.point.x;
			position.y -= currenPoint.point.y;
			position.z -= currenPoint.point.z;
			TSBrakeSpeeds brakeSpeed = default(TSBrakeSpeeds);
			brakeSpeed.point = currenPoint;
			brakeSpeed.distance = position.x * position.x + position.y * position.y + position.z * position.z;
			if (brakeSpeed.distance < sqrMaxLockaheadDistance && maxSpeedLimit > carSpeed)
			{
				returningValue += 1f;
			}
			brakeSpeeds.Add(brakeSpeed);
		}
	}

	/// <summary>
	/// A roll angle between 60 and 300 degrees counts as upside down. After respawnUpSideDownTime
	/// seconds, 200 damage is applied on every following frame until the car is upright.
	/// </summary>
	private void CheckUpsideDown()
	{
		float angle = myTransform.localEulerAngles.z;
		if (showDebug)
		{
			Debug.Log("Angle:" + angle);
		}
		if (angle > 60f && angle < 300f)
		{
			isUpSideDown = true;
			upSideDownTimer += TimeManager.TimeDeltaTime;
			if (upSideDownTimer > TSTrafficSpawner.I.respawnUpSideDownTime)
			{
				GetComponent<CarLifeControl>().SetDamage(200f);
			}
		}
		else
		{
			isUpSideDown = false;
			forcedRespawn = false;
			upSideDownTimer = 0f;
		}
	}

	/// <summary>
	/// Scales the Point - prev segment by (LookAheadDistance - relativeWPosMagnitude) / waypoint
	/// spacing and returns the result flattened in car space, at least 2 ahead.
	/// </summary>
	private Vector3 GetTargetPoint(Vector3 Point, Vector3 prev)
	{
		float num = carSpeed / 150f;
		if (num < 0.1f)
		{
			num = 0.1f;
		}
		else if (num > 1f)
		{
			num = 1f;
		}
		LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * num;
		Vector3 point = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint].point;
		Vector3 point2 = NavigateToWaypoints.waypoints[NavigateToWaypoints.previousWaypointSteer].point;
		float num2 = (float)Math.Sqrt((point.x - point2.x) * (point.x - point2.x) + (point.y - point2.y) * (point.y - point2.y) + (point.z - point2.z) * (point.z - point2.z));
		num2 = ((!(num2 > 0.001f)) ? 0f : ((LookAheadDistance - NavigateToWaypoints.relativeWPosMagnitude) / num2));
		Point.x = prev.x + (Point.x - prev.x) * num2;
		Point.y = prev.y + (Point.y - prev.y) * num2;
		Point.z = prev.z + (Point.z - prev.z) * num2;
		Vector3 result = _wheelsCenter.InverseTransformPoint(Point);
		if (result.z < DistanceBetweenWaypoints)
		{
			result.z = DistanceBetweenWaypoints;
		}
		result.y = 0f;
		return result;
	}

	/// <summary>
	/// Traffic steering. It takes the unit vector to the current waypoint minus the car's forward
	/// vector, expressed in car space, and returns its x. Straight ahead gives 0, 45° right gives
	/// about 0.71 and 90° right gives 1.
	/// </summary>
	private float GetSteering()
	{
		float num = carSpeed / 150f;
		if (num < 0.1f)
		{
			num = 0.1f;
		}
		else if (num > 1f)
		{
			num = 1f;
		}
		LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * num;
		Vector3 vector = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint].point;
		Vector3 position = myTransform.position;
		vector.x -= position.x;
		vector.y -= position.y;
		vector.z -= position.z;
		float num2 = Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);
		// When standing on the waypoint, the car-space x of the backward direction is about 0, so
		// no steer is given.
		if (num2 == 0f || num2 < 0.001f)
		{
			Vector3 vector2 = myTransform.InverseTransformDirection(-myTransform.forward);
			return vector2.x;
		}
		num2 = 1f / num2;
		vector.x *= num2;
		vector.y *= num2;
		vector.z *= num2;
		position = myTransform.forward;
		vector.x -= position.x;
		vector.y -= position.y;
		vector.z -= position.z;
		Vector3 vector3 = myTransform.InverseTransformDirection(vector);
		return vector3.x;
	}

	private float GetWaypointSteering()
	{
		float num = carSpeed / 150f;
		if (num < 0.1f)
		{
			num = 0.1f;
		}
		else if (num > 1f)
		{
			num = 1f;
		}
		LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * num;
		Vector3 vector = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint].point;
		Vector3 position = myTransform.position;
		vector.x -= position.x;
		vector.y -= position.y;
		vector.z -= position.z;
		float num2 = Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);
		if (num2 == 0f || num2 < 0.001f)
		{
			return 0f;
		}
		num2 = 1f / num2;
		vector.x *= num2;
		vector.y *= num2;
		vector.z *= num2;
		position = myTransform.forward;
		vector.x -= position.x;
		vector.y -= position.y;
		vector.z -= position.z;
		Vector3 vector2 = myTransform.InverseTransformDirection(vector);
		return vector2.x;
	}

	private float GetWaypointSteeringWithDebugRays()
	{
		float num = carSpeed / 150f;
		if (num < 0.1f)
		{
			num = 0.1f;
		}
		else if (num > 1f)
		{
			num = 1f;
		}
		LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * num;
		Vector3 forward = myTransform.forward;
		Vector3 point = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint].point;
		Vector3 position = myTransform.position;
		Vector3 vector = point - position;
		Debug.DrawRay(myTransform.position, forward * 10f, Color.red);
		Debug.DrawRay(myTransform.position, vector * 10f, Color.cyan);
		Vector3 vector2;
		vector2.x = vector.x - forward.x;
		vector2.y = vector.y - forward.y;
		vector2.z = vector.z - forward.z;
		Debug.DrawRay(myTransform.position, vector2.normalized * 10f, Color.blue);
		float num2 = Mathf.Sqrt(vector2.x * vector2.x + vector2.y * vector2.y + vector2.z * vector2.z);
		if (num2 == 0f || num2 < 0.001f)
		{
			return 0f;
		}
		num2 = 1f / num2;
		vector2.x *= num2;
		vector2.y *= num2;
		vector2.z *= num2;
		vector2 = myTransform.InverseTransformDirection(vector2);
		return vector2.x;
	}

	/// <summary>
	/// Places a target on the segment between the previous and current waypoints, at
	/// LookAheadDistance along it. Returns the sine of its bearing, x / √(x² + z²), after clamping
	/// z to at least 2.
	/// </summary>
	private float GetLookAheadSteering()
	{
		float num = carSpeed / 150f;
		if (num < 0.1f)
		{
			num = 0.1f;
		}
		else if (num > 1f)
		{
			num = 1f;
		}
		LookAheadDistance = LOOKAHEAD_CONST + carSpeed * LOOKAHEAD_FACTOR * num;
		TSPoints tSPoints = NavigateToWaypoints.waypoints[NavigateToWaypoints.currentWaypoint];
		TSPoints tSPoints2 = NavigateToWaypoints.waypoints[NavigateToWaypoints.previousWaypointSteer];
		Vector3 result = default(Vector3);
		float num2 = 0f;
		float distanceToNextPoint = tSPoints.distanceToNextPoint;
		if (distanceToNextPoint == 0f || distanceToNextPoint < 0.001f)
		{
			result = tSPoints.point;
		}
		else
		{
			num2 = (LookAheadDistance - (NavigateToWaypoints.relativeWPosMagnitude - distanceToNextPoint)) / distanceToNextPoint;
			if (num2 < 0f)
			{
				num2 = 0f - num2;
			}
			result = tSPoints2.point;
			result.x += (tSPoints.point.x - result.x) * num2;
			result.y += (tSPoints.point.y - result.y) * num2;
			result.z += (tSPoints.point.z - result.z) * num2;
		}
		result = _wheelsCenter.InverseTransformPoint(result);
		if (result.z < DistanceBetweenWaypoints)
		{
			result.z = DistanceBetweenWaypoints;
		}
		distanceToNextPoint = (float)Math.Sqrt(result.x * result.x + result.z * result.z);
		if (distanceToNextPoint == 0f || distanceToNextPoint < 0.001f)
		{
			num2 = 0f;
		}
		else
		{
			num2 = result.x / distanceToNextPoint;
		}
		return num2;
	}

	/// <summary>
	/// One Traffic frame: clamp steering and brake to the range -1..1 and 0..1, build throttle,
	/// then send the input. With no waypoints the controller keeps its last input.
	/// </summary>
	private void controllerAI()
	{
		if (NavigateToWaypoints.waypoints.Length == 0)
		{
			return;
		}
		steering = GetSteering();
		if (steering < -1f)
		{
			steering = -1f;
		}
		else if (steering >= 1f)
		{
			steering = 1f;
		}
		float brake = GetBrake();
		if (brake < 0f)
		{
			brake = 0f;
		}
		else if (brake > 1f)
		{
			brake = 1f;
		}
		// Any brake at all cuts the throttle for this frame.
		if (brake != 0f)
		{
			throttle = 0f;
			this.brake = brake;
		}
		else
		{
			this.brake = 0f;
			float targetSpeed = MAXSPEED;
			if (isSpeedLimited)
			{
				targetSpeed = speedLimit;
			}
			if (targetSpeed <= 0f)
			{
				throttle = 0f;
			}
			else
			{
				// Throttle falls linearly toward the target speed. With a target of 60 and speed
				// 45 it is 1 - 0.75 = 0.25; above the target it clamps to 0.
				throttle = 1f - carSpeed / targetSpeed;
				if (throttle < 0f)
				{
					throttle = 0f;
				}
				else if (throttle > 1f)
				{
					throttle = 1f;
				}
			}
		}
		CheckUpsideDown();
		inputCar.throttle = throttle;
		inputCar.brake = this.brake;
		inputCar.steer = steering;
		inputCar.isUpDown = isUpSideDown;
		if (showDebug)
		{
			Debug.Log(base.gameObject.name + " - S:" + steering + " B:" + this.brake + " Th:" + throttle);
		}
		carController.SetInputParam(inputCar);
	}

	/// <summary>
	/// Enabling unfreezes the body and zeroes its velocity. Disabling first sends neutral input,
	/// then freezes the body, switches the turn signals off and deactivates the object.
	/// </summary>
	public void Enable(bool active)
	{
		if (active)
		{
			base.gameObject.SetActive(true);
			Rigid.constraints = RigidbodyConstraints.None;
			Rigid.velocity = TransEx.V3Zero;
			return;
		}
		throttle = 0f;
		steering = 0f;
		brake = 0f;
		inputCar.throttle = throttle;
		inputCar.brake = brake;
		inputCar.steer = steering;
		inputCar.isUpDown = isUpSideDown;
		carController.SetInputParam(inputCar);
		if (Rigid != null)
		{
			Rigid.constraints = RigidbodyConstraints.FreezeAll;
		}
		NavigateToWaypoints.TurnOffTurningLights();
		if (base.gameObject != null)
		{
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Traffic reads the speed before controllerAI because GetBrake and the look-ahead maths depend
	/// on it. In Chaser and FollowPath modes, Navigation runs before FixedRaycasts, so it uses the
	/// previous frame's avoidance steer.
	/// </summary>
	private void Update()
	{
		switch (behaviorSelector)
		{
		case AIMode.Traffic:
			carSpeed = carController.speed;
			currentSpeedSqr = carSpeed * carSpeed;
			controllerAI();
			break;
		case AIMode.Chaser:
		case AIMode.FollowPath:
			if (carController.canControl)
			{
				Navigation();
				FixedRaycasts();
				ApplyTorques();
				if (!inTargetPoint && movementTarget != null && !doNotReset)
				{
					Resetting();
				}
				else if (movementTarget != null && Vector3.Distance(navigator.transform.position, movementTarget.position) >= stopDistance)
				{
					inTargetPoint = false;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Order matters here. First the accumulator is reset and the look-ahead distances (from last
	/// frame's car-ahead speed) and lane maximum are refreshed. Then recorded corner limits and
	/// player stops are applied. Next points are claimed ahead until enough road is held or a claim
	/// fails, and finally the first unclaimed point is checked.
	/// </summary>
	private float GetBrake()
	{
		returningValue = 0f;
		GetMaxLockAheadDistance();
		sqrMaxLockaheadDistance = maxLockaheadDistanceFullStop * maxLockaheadDistanceFullStop;
		GetMaxSpeed();
		segDistance = ((!(segDistance < 0f)) ? segDistance : 0f);
		GetBrakeForCorners();
		bool stillMine = true;
		bool firstPass = true;
		if (fullStop || stopTimer > 0f)
		{
			float nearestPlayerDistance = GetNearestPlayerDistance();
			if (nearestPlayerDistance < maxLockaheadDistanceFullStop + 2f)
			{
				// Ramp for players. With a full-stop distance of 10, a player at 12 adds 0, at 11
				// adds 0.5 and at 10 adds 1; nearer adds more.
				returningValue += 1f - (nearestPlayerDistance - maxLockaheadDistanceFullStop) / 2f;
			}
		}
		// The smaller of 5 and maxLockaheadDistance. Since lengthMargin is always added to the
		// latter, with the default margin of 5 this is 5.
		float minSegDistance = ((!(5f > maxLockaheadDistance)) ? maxLockaheadDistance : 5f);
		do
		{
			// On the first pass the loop may stop only if the point is already held by someone.
			// Later passes stop once enough distance is claimed with more than one point held, or
			// after a failed claim.
			if (((segDistance > minSegDistance && NavigateToWaypoints.reservedPoints.Count > 1) || !stillMine) && (!firstPass || currenPoint.reservationID != 0))
			{
				break;
			}
			firstPass = false;
			if (NavigateToWaypoints.overTaking && Time.time - changeLaneTime > 1f)
			{
				changeLaneTime = Time.time;
				NavigateToWaypoints.LaneChange(false);
			}
			// With no planned path, points come from lastWaypoints.
			if (NavigateToWaypoints.nextTrackPath.Count == 0)
			{
				currenPoint = NavigateToWaypoints.lastWaypoints[previousWaypointCurve];
			}
			else if (!GetCurrentPoint())
			{
				return returningValue;
			}
			CheckPointSpeed();
			if (MAXSPEED == 0f)
			{
				returningValue += 1f;
			}
			// Speed over the lane maximum adds 0.2 per unit. While overtaking, braking only starts
			// above 1.2 × MAXSPEED, and the excess is still measured from MAXSPEED: at MAXSPEED 50
			// and speed 62, 2.4 is added.
			if (!(carSpeed < ((!NavigateToWaypoints.overTaking) ? MAXSPEED : (MAXSPEED * 1.2f))))
			{
				returningValue += (carSpeed - MAXSPEED) * 0.2f;
			}
		}
		while (TryToReservePoint(ref stillMine));
		CheckIfNeedsToBrake();
		return returningValue;
	}

	/// <summary>
	/// For each recorded point within full-stop range, every 5 units of speed above its limit add 1
	/// to the brake: speed 50 at a limit of 30 adds 4. Entries no longer held by this car are
	/// dropped, and num-- revisits the shifted index.
	/// </summary>
	private void GetBrakeForCorners()
	{
		if (brakeSpeeds.Count <= 0)
		{
			return;
		}
		for (int num = 0; num < brakeSpeeds.Count; num++)
		{
			TSBrakeSpeeds value = default(TSBrakeSpeeds);
			value.point = brakeSpeeds[num].point;
			Vector3 vector = myTransform.position - value.point.point;
			value.distance = vector.sqrMagnitude;
			brakeSpeeds[num] = value;
			if (brakeSpeeds[num].distance < sqrMaxLockaheadDistance && carSpeed > brakeSpeeds[num].point.maxSpeedLimit)
			{
				returningValue += (carSpeed - brakeSpeeds[num].point.maxSpeedLimit) / 5f;
			}
			if (brakeSpeeds[num].point.reservationID != NavigateToWaypoints.myID)
			{
				brakeSpeeds.RemoveAt(num--);
			}
		}
	}

	/// <summary>
	/// Advances through nextTrackPath, which alternates lane and connector entries. Once
	/// previousWaypointCurve passes the end of the current entry, it steps to the next entry at
	/// index 0, and returns false if there is none. It also sets lane, currentConnector and
	/// nextConnectorInstance to match.
	/// </summary>
	private bool GetCurrentPoint()
	{
		TSNavigation.TSNextLaneSelection selection = NavigateToWaypoints.nextTrackPath[nextPathIndex];
		if (!selection.isConnector)
		{
			bool enteredConnector = false;
			if (previousWaypointCurve >= NavigateToWaypoints.lanes[NavigateToWaypoints.nextTrackPath[nextPathIndex].nextLane].points.Length)
			{
				if (nextPathIndex + 1 >= NavigateToWaypoints.nextTrackPath.Count)
				{
					return false;
				}
				// Leaving a lane entry means the next entry is a connector, so its connector slot
				// is used directly.
				enteredConnector = true;
				previousWaypointCurve = 0;
				nextPathIndex++;
			}
			if (enteredConnector)
			{
				lane = NavigateToWaypoints.nextTrackPath[nextPathIndex].nextLane;
				currenPoint = NavigateToWaypoints.lanes[lane].connectors[NavigateToWaypoints.nextTrackPath[nextPathIndex].nextConnector].points[previousWaypointCurve];
				currentConnector = NavigateToWaypoints.lanes[lane].connectors[NavigateToWaypoints.nextTrackPath[nextPathIndex].nextConnector];
				reservedConnector = false;
				nextConnectorInstance = null;
			}
			else
			{
				lane = NavigateToWaypoints.nextTrackPath[nextPathIndex].nextLane;
				currenPoint = NavigateToWaypoints.lanes[lane].points[previousWaypointCurve];
				currentConnector = null;
				if (nextPathIndex + 1 < NavigateToWaypoints.nextTrackPath.Count)
				{
					nextConnectorInstance = NavigateToWaypoints.lanes[NavigateToWaypoints.nextTrackPath[nextPathIndex + 1].nextLane].connectors[NavigateToWaypoints.nextTrackPath[nextPathIndex + 1].nextConnector];
				}
			}
		}
		else
		{
			bool enteredLane = false;
			if (previousWaypointCurve >= NavigateToWaypoints.lanes[NavigateToWaypoints.nextTrackPath[nextPathIndex].nextLane].connectors[NavigateToWaypoints.nextTrackPath[nextPathIndex].nextConnector].points.Length)
			{
				if (nextPathIndex + 1 >= NavigateToWaypoints.nextTrackPath.Count)
				{
					return false;
				}
				enteredLane = true;
				previousWaypointCurve = 0;
				nextPathIndex++;
			}
			if (enteredLane)
			{
				lane = NavigateToWaypoints.nextTrackPath[nextPathIndex].nextLane;
				currenPoint = NavigateToWaypoints.lanes[lane].points[previousWaypointCurve];
				currentConnector = null;
				if (NavigateToWaypoints.reservedConnectors.Count != 0)
				{
					// On reaching a lane from a connector, the oldest reserved connector is
					// released. The queue holds connectors in the order they were claimed.
					NavigateToWaypoints.UnReserveNearConnectorPoints(NavigateToWaypoints.reservedConnectors.Peek());
					NavigateToWaypoints.reservedConnectors.Dequeue();
					if (nextPathIndex + 1 < NavigateToWaypoints.nextTrackPath.Count)
					{
						nextConnectorInstance = NavigateToWaypoints.lanes[NavigateToWaypoints.nextTrackPath[nextPathIndex + 1].nextLane].connectors[NavigateToWaypoints.nextTrackPath[nextPathIndex + 1].nextConnector];
					}
				}
			}
			else
			{
				lane = NavigateToWaypoints.nextTrackPath[nextPathIndex].nextLane;
				currenPoint = NavigateToWaypoints.lanes[lane].connectors[NavigateToWaypoints.nextTrackPath[nextPathIndex].nextConnector].points[previousWaypointCurve];
				currentConnector = NavigateToWaypoints.lanes[lane].connectors[NavigateToWaypoints.nextTrackPath[nextPathIndex].nextConnector];
				nextConnectorInstance = null;
			}
		}
		return true;
	}

	/// <summary>
	/// Stopping distance v² / (2a). At speed 20 with a = 3.924, the full stop is ≈ 51.0, plus half
	/// depth and margin. With the car ahead at speed 10 the distance is (400 - 100) / 7.848 ≈ 38.2,
	/// plus 5.
	/// </summary>
	private void GetMaxLockAheadDistance()
	{
		maxLockaheadDistance = (currentSpeedSqr - nextCarSpeedSqr) / (2f * brakeDeceleration);
		maxLockaheadDistanceFullStop = currentSpeedSqr / (2f * brakeDeceleration);
		if (maxLockaheadDistance < 0f)
		{
			maxLockaheadDistance = 0f;
		}
		if (maxLockaheadDistanceFullStop < 0f)
		{
			maxLockaheadDistanceFullStop = 0f;
		}
		maxLockaheadDistance += lengthMargin;
		maxLockaheadDistanceFullStop += halfCarDepth + lengthMargin;
	}

	/// <summary>
	/// Uses the planned entry's lane when a path exists, and otherwise the current lane.
	/// </summary>
	private void GetMaxSpeed()
	{
		if (NavigateToWaypoints.nextTrackPath.Count <= 0 || nextPathIndex == -1)
		{
			MAXSPEED = NavigateToWaypoints.lanes[NavigateToWaypoints.currentLane].maxSpeed;
		}
		else
		{
			MAXSPEED = NavigateToWaypoints.lanes[NavigateToWaypoints.nextTrackPath[nextPathIndex].nextLane].maxSpeed;
		}
	}

	/// <summary>
	/// Finds the nearest tracked player by squared distance, then sweeps the sensor box forward
	/// against only that player's layer. A hit on that same transform returns the hit distance and
	/// restarts stopTimer at 5. Any other outcome returns float.MaxValue.
	/// </summary>
	private float GetNearestPlayerDistance()
	{
		float nearest = float.MaxValue;
		int nearestIndex = -1;
		for (int i = players.Count - 1; i >= 0; i--)
		{
			Transform player = players[i];
			if (player == null)
			{
				players.RemoveAt(i);
				nearestIndex--;
				continue;
			}
			GameObject go = player.gameObject;
			if (go.IsDestroyed() || !go.activeSelf)
			{
				players.RemoveAt(i);
				nearestIndex--;
				continue;
			}
			Vector3 position = _wheelsCenter.position;
			Vector3 position2 = player.position;
			position -= position2;
			float sqrMagnitude = position.sqrMagnitude;
			if (sqrMagnitude < nearest)
			{
				nearest = sqrMagnitude;
				nearestIndex = i;
			}
		}
		if (nearestIndex >= players.Count)
		{
			EditorDebugError.AnyError(GetType(), "GetNearestPlayerDistance num >= count", true);
			nearestIndex = -1;
		}
		if (CurrentPlayer.Info.TF == null || playerSensor == null || _wheelsCenter == null || myTransform == null)
		{
			EditorDebugError.AnyError(GetType(), "GetNearestPlayerDistance WHERE IS NULL", true);
			return nearest;
		}
		RaycastHit hitInfo;
		if (nearestIndex < 0)
		{
			// With no tracked player, 2 is returned while stopTimer runs and the player is within
			// 10 units (squared 100). That is below any full-stop distance, so GetBrake brakes
			// past 1.
			if (stopTimer <= 0f || Vector3.SqrMagnitude(CurrentPlayer.Info.TF.position - myTransform.position) > 100f)
			{
				nearest = float.MaxValue;
			}
			else
			{
				nearest = 2f;
			}
		}
		else if (Physics.BoxCast(playerSensor.transform.position, playerSensor.bounds.extents, _wheelsCenter.forward, out hitInfo, playerSensor.transform.rotation, absMaxLookahead, 1 << (players[nearestIndex].gameObject.layer & 0x1F)))
		{
			if (hitInfo.transform == null)
			{
				EditorDebugError.AnyError(GetType(), "GetNearestPlayerDistance raycastHit.transform IS NULL", true);
				return nearest;
			}
			if (hitInfo.transform == players[nearestIndex])
			{
				nearest = hitInfo.distance;
				stopTimer = 5f;
			}
			else
			{
				nearest = float.MaxValue;
			}
		}
		else
		{
			nearest = float.MaxValue;
		}
		return nearest;
	}

	/// <summary>
	/// Tracks a Player or Wreck collider once it is within the larger of 6 units (squared 36) and
	/// the full-stop distance, and starts a full stop.
	/// </summary>
	private void OnTriggerStay(Collider colInfo)
	{
		if (colInfo.CompareTag("Player") || colInfo.CompareTag("Wreck"))
		{
			Vector3 position = myTransform.position;
			Vector3 position2 = colInfo.transform.position;
			position.x -= position2.x;
			position.y -= position2.y;
			position.z -= position2.z;
			if (position.x * position.x + position.y * position.y + position.z * position.z < Mathf.Max(36f, maxLockaheadDistanceFullStop * maxLockaheadDistanceFullStop) && !players.Contains(colInfo.transform))
			{
				players.Add(colInfo.transform);
				fullStop = true;
			}
		}
	}

	/// <summary>
	/// Any player or wreck leaving clears fullStop, even if others remain, and gives 5 seconds of
	/// timed braking instead.
	/// </summary>
	private void OnTriggerExit(Collider colInfo)
	{
		if (colInfo.CompareTag("Player") || colInfo.CompareTag("Wreck"))
		{
			int index = players.IndexOf(colInfo.transform);
			if (index != -1)
			{
				players.RemoveAt(index);
			}
			fullStop = false;
			stopTimer = 5f;
		}
	}

	private void SetGridOff(GameObject sender)
	{
		base.tag = defaultTag;
		base.gameObject.layer = defaultLayer;
		NavigateToWaypoints.UnreserveAll(true);
	}

	/// <summary>
	/// Claims currenPoint if it is free or already this car's. On a connector the whole connector
	/// must first be reserved for this lane, then the point within it; either failure rolls the
	/// claim back. On success the point is queued, its length added to segDistance and the index
	/// moved on.
	/// </summary>
	private bool TryToReservePoint(ref bool stillMine)
	{
		TSNavigation.TSReservedPoints item = default(TSNavigation.TSReservedPoints);
		item.connector = null;
		item.point = currenPoint;
		if ((currenPoint.reservationID == 0 || currenPoint.reservationID == NavigateToWaypoints.myID) && stillMine)
		{
			currenPoint.reservationID = NavigateToWaypoints.myID;
			currenPoint.carwhoReserved = this;
			if (currentConnector != null)
			{
				if (!reservedConnector)
				{
					reservedConnector = NavigateToWaypoints.ReserveNearConnectorPoints(ref currentConnector, lane);
				}
				if (!reservedConnector)
				{
					currenPoint.reservationID = 0;
					currenPoint.carwhoReserved = null;
					stillMine = false;
				}
				else if (NavigateToWaypoints.ReserveNearConnectorPoints(ref currenPoint, ref currentConnector))
				{
					if (!NavigateToWaypoints.reservedConnectors.Contains(currentConnector))
					{
						NavigateToWaypoints.reservedConnectors.Enqueue(currentConnector);
					}
					item.connector = currentConnector;
				}
				else
				{
					currenPoint.reservationID = 0;
					currenPoint.carwhoReserved = null;
					stillMine = false;
				}
			}
			if (currenPoint.reservationID == NavigateToWaypoints.myID)
			{
				nextCarSpeedSqr = 0f;
				NavigateToWaypoints.reservedPoints.Enqueue(item);
				segDistance += currenPoint.distanceToNextPoint;
				if (!NavigateToWaypoints.overTaking)
				{
					previousWaypointCurve++;
				}
				else
				{
					// While overtaking, the index steps backward through the lane's points.
					previousWaypointCurve--;
				}
				return true;
			}
			stillMine = false;
			return false;
		}
		stillMine = false;
		return false;
	}

	public int GetCurrentWPPointNum()
	{
		return currentWPPoint;
	}

	public void SetCurrentWPPointNum(int num)
	{
		currentWPPoint = num;
	}

	/// <summary>
	/// Steer comes from the agent's desired velocity in car space. Because the agent does not move
	/// itself, nextPosition is synced to the car before a new destination is set.
	/// </summary>
	private void Navigation()
	{
		if (!movementTarget)
		{
			return;
		}
		Vector3 targetVelocity = TransEx.V3Zero;
		if (behaviorSelector == AIMode.Chaser)
		{
			Rigidbody targetBody = movementTarget.GetComponent<Rigidbody>();
			if (targetBody != null)
			{
				targetVelocity = targetBody.velocity;
				// A target moving slower than 0.3 (squared 0.09) counts as stopped, so reaching it
				// ends with a full stop.
				isNextPointFinal = targetVelocity.sqrMagnitude <= 0.09f;
				targetVelocity.y = 0f;
			}
		}
		Vector3 desiredVelocity = carInfo.TF.InverseTransformDirection(navigator.desiredVelocity);
		float steer = Mathf.Clamp(desiredVelocity.x, -1f, 1f);
		navigator.nextPosition = carInfo.TF.position;
		navigator.SetDestination(movementTarget.position);
		if (!carController.reverseGear)
		{
			float waypointWeight = ((!ignoreWaypointNow) ? 1f : 0f);
			steerInput = Mathf.Clamp(steer * waypointWeight + newInputSteer, -1f, 1f);
		}
		else
		{
			steerInput = Mathf.Clamp(0f - steer - newInputSteer, -1f, 1f);
		}
		float distance = Vector3.Distance(navigator.transform.position, movementTarget.position);
		if (distance >= stopDistance || targetVelocity.sqrMagnitude > 1f)
		{
			float z = carInfo.TF.InverseTransformDirection(Rigid.velocity).z;
			// If forward speed exceeds the remaining distance, the car is braked by how much it
			// overshoots. With speed 20 and distance 10, brake = 1 - 10/20 = 0.5. Lerp clamps both
			// results to 0..1.
			if (z > distance)
			{
				motorInput = Mathf.Lerp(0f, 1f, 1f - z / Vector3.Distance(navigator.transform.position, movementTarget.position + targetVelocity));
				brakeInput = Mathf.Lerp(0f, 1f, 1f - distance / z);
				return;
			}
			// At 25 or more the car brakes lightly in turns, up to 0.25 at full steer.
			brakeInput = ((!(carController.speed < 25f)) ? Mathf.Lerp(0f, 0.25f, Mathf.Abs(steerInput)) : 0f);
			if (carController.speed >= 10f && targetVelocity.magnitude < 1f)
			{
				// With speed of at least 10 and a slow target, gas is eased in turns. For example,
				// steer 0.8 gives max(0.2, 0.5) = 0.5, minus half the avoidance steer.
				motorInput = Mathf.Clamp(1f - Mathf.Abs(steer), 0.5f, 1f) - Mathf.Abs(newInputSteer) * 0.5f;
			}
			else
			{
				motorInput = 1f;
			}
		}
		else if (isNextPointFinal)
		{
			brakeInput = 1f;
			motorInput = 0f;
			carController.handbrakeInput = 1f;
			inTargetPoint = true;
			if (!finalStop)
			{
				finalStop = true;
				if (this.OnFinishedPath != null)
				{
					this.OnFinishedPath();
				}
			}
		}
		else if (behaviorSelector == AIMode.FollowPath)
		{
			NextPoint();
		}
		else
		{
			// Inside the stop radius behind a moving chase target, ramming is set, which makes
			// Resetting drop reverse gear.
			ramming = true;
		}
	}

	/// <summary>
	/// Moves to the next path point and takes its speed limit; a negative MaxSpeed means a cap of
	/// 250. At the end the index wraps for a cyclic route, or otherwise marks the next stop as
	/// final.
	/// </summary>
	private void NextPoint()
	{
		if (waypoints == null)
		{
			return;
		}
		currentWPPoint++;
		if (currentWPPoint >= waypoints.Count)
		{
			if (cyclicRoute)
			{
				currentWPPoint = 0;
			}
			else
			{
				isNextPointFinal = true;
			}
			return;
		}
		WayPointsData wayPointsData = waypoints.Path[currentWPPoint];
		SetTarget(wayPointsData.Position);
		if (wayPointsData.MaxSpeed < 0f)
		{
			isSpeedLimited = false;
			limitSpeed = false;
			maximumSpeed = 250f;
			speedLimit = 250f;
		}
		else
		{
			limitSpeed = true;
			isSpeedLimited = true;
			maximumSpeed = wayPointsData.MaxSpeed;
			speedLimit = wayPointsData.MaxSpeed;
		}
	}

	/// <summary>
	/// In Chaser and FollowPath modes, ApplyTorques overwrites this value on the next Update.
	/// </summary>
	public void EmergencyBrake(float value)
	{
		carController.brakeInput = value;
	}

	public void UnBrake()
	{
	}

	/// <summary>
	/// The agent sits at the car's origin as a child and has position and rotation updates off, so
	/// it only plans paths.
	/// </summary>
	private void createNavigator()
	{
		navigatorObject = new GameObject("Navigator");
		navigatorObject.transform.SetParent(base.transform);
		navigatorObject.transform.localPosition = TransEx.V3Zero;
		navigator = navigatorObject.AddComponent<NavMeshAgent>();
		navigator.radius = 1f;
		navigator.speed = 1f;
		navigator.height = 1f;
		navigator.avoidancePriority = 99;
		navigator.updatePosition = false;
		navigator.updateRotation = false;
	}

	/// <summary>
	/// Stuck detection: time builds while the engine revs above minimum below speed 1. From 2
	/// seconds the car reverses. At 5 seconds, or on reaching speed 12 with no ray hits, it returns
	/// to forward and the timer clears.
	/// </summary>
	private void Resetting()
	{
		if (!inTargetPoint && !ramming)
		{
			if (carController.engineRPM > carController.minEngineRPM && carController.speed < 1f)
			{
				resetTime += Time.deltaTime;
			}
			if (resetTime >= 2f)
			{
				carController.reverseGear = true;
			}
			if (resetTime >= 5f || (carController.speed >= 12f && !raycasting))
			{
				carController.reverseGear = false;
				resetTime = 0f;
			}
		}
		else
		{
			ramming = false;
			carController.reverseGear = false;
			resetTime = 0f;
		}
	}

	private void FixedRaycasts()
	{
		Vector3 forward = myTransform.forward;
		Vector3 localPosition = myTransform.localPosition;
		localPosition.y = carController.FrontLeft.WCTransform.position.y;
		// Ray length grows with squared velocity, at least 3. A squared velocity of 100 gives 5.1.
		float rayLength = Rigid.velocity.sqrMagnitude * 0.051f;
		if (rayLength < 3f)
		{
			rayLength = 3f;
		}
		newInputSteer = 0f;
		raycasting = false;
		float[] rayAngles = ((!carController.reverseGear) ? angles : angles2);
		float inverseRayLength = 1f / rayLength;
		Vector3 up = myTransform.up;
		RaycastHit hitInfo;
		for (int i = rayAngles.Length - 1; i >= 0; i--)
		{
			if (Physics.Raycast(localPosition, Quaternion.AngleAxis(rayAngles[i], up) * forward, out hitInfo, rayLength, obstacleLayers, QueryTriggerInteraction.Ignore) && !(hitInfo.transform.root == base.transform) && !(hitInfo.collider.transform == CurrentPlayer.CurrentObjectPlayerControl))
			{
				// Nearer hits push harder. A 7 degree ray hitting at half its length adds -1 × 0.5
				// = -0.5. Hits on the car's own hierarchy and on the player's controlled object
				// are skipped.
				newInputSteer += lerp_Steer[i] * (1f - hitInfo.distance * inverseRayLength);
				raycasting = true;
			}
		}
		ignoreWaypointNow = raycasting && (newInputSteer > 0.5f || newInputSteer < -0.5f);
	}

	public void SetTarget(GameObject target)
	{
		movementTarget = target.transform;
	}

	public void SetTarget(Transform target)
	{
		movementTarget = target;
	}

	public void SetTarget(Vector3 target)
	{
		chaseTargetV3.position = target;
		movementTarget = chaseTargetV3;
	}

	/// <summary>
	/// Retargets the first path point without changing mode.
	/// </summary>
	public void ResetPath()
	{
		if (waypoints != null && waypoints.Path.Length != 0)
		{
			currentWPPoint = 0;
			if (waypoints.Path != null && waypoints.Path.Length > 0)
			{
				SetTarget(waypoints.Path[currentWPPoint].Position);
			}
		}
	}

	/// <summary>
	/// Call this before SetMode(FollowPath): NextPoint then advances from index 0, so the first
	/// target becomes Path[1].
	/// </summary>
	public void SetPath(WayPointsPathData pathWaypoints)
	{
		waypoints = pathWaypoints;
		currentWPPoint = 0;
		if (waypoints.Path != null && waypoints.Path.Length > 0)
		{
			SetTarget(waypoints.Path[currentWPPoint].Position);
		}
		if (carController != null && carController.reverseGear)
		{
			carController.reverseGear = false;
		}
	}

	public int GetPathLength()
	{
		return waypoints.Count;
	}

	public void SetChaseTarget(GameObject target)
	{
		movementTarget = target.transform;
	}

	public void SetChaseTarget(Transform target)
	{
		movementTarget = target;
	}

	public void SetChaseTarget(Vector3 target)
	{
		chaseTargetV3.position = target;
		movementTarget = chaseTargetV3;
	}

	private void ApplyTorques()
	{
		// With limitSpeed on, gas is multiplied by clamp01(10 × (1 - speed / maximumSpeed)). It
		// stays full up to 90% of the maximum, is halved at 95% and reaches 0 at the maximum.
		carController.gasInput = ((limitSpeed == true) ? (motorInput * Mathf.Clamp01(Mathf.Lerp(10f, 0f, carController.speed / maximumSpeed))) : motorInput);
		// Smoothed steer moves toward the target by dt × 15 per frame, about 0.25 of the gap at 60
		// frames per second.
		carController.steerInput = ((smoothedSteer == true) ? Mathf.Lerp(carController.steerInput, steerInput, TimeManager.TimeDeltaTime * 15f) : steerInput);
		carController.brakeInput = brakeInput;
	}

	/// <summary>
	/// On the first activation, or after the navigator object was inactive, all traffic
	/// reservations are released and TSNavigation is disabled. The car is then tagged Wreck on
	/// layer 28, so other cars' sensors track it as an obstacle.
	/// </summary>
	private void Activenavigator()
	{
		bool created = navigator == null;
		if (created)
		{
			createNavigator();
		}
		if (created || !navigatorObject.activeSelf)
		{
			navigatorObject.SetActive(true);
			if ((bool)NavigateToWaypoints)
			{
				if (NavigateToWaypoints.enabled)
				{
					NavigateToWaypoints.UnreserveAll(true);
					NavigateToWaypoints.enabled = false;
				}
				base.tag = "Wreck";
				base.gameObject.layer = 28;
			}
		}
	}

	/// <summary>
	/// Traffic drops any navmesh target. Chaser and FollowPath activate the navigator, and
	/// FollowPath also moves at once to the next path point.
	/// </summary>
	public void SetMode(AIMode newMode)
	{
		behaviorSelector = newMode;
		switch (newMode)
		{
		case AIMode.Traffic:
			movementTarget = null;
			break;
		case AIMode.Chaser:
			Activenavigator();
			break;
		case AIMode.FollowPath:
			Activenavigator();
			NextPoint();
			break;
		}
	}
}
