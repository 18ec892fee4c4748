using UnityEngine;
using System;
using System.Collections.Generic;

// Навигация машины трафика по полосам: текущая точка, путь вперед (полоса - соединение - полоса ...),
// резервы точек (reservationID/carwhoReserved), смена полосы и обгон по встречной.
public class TSNavigation : MonoBehaviour
{
	/// <summary>
	/// One path entry: a lane, or connector nextConnector of lane nextLane.
	/// </summary>
	public struct TSNextLaneSelection
	{
		public bool isConnector;

		public int nextLane;

		public int nextConnector;
	}

	public struct TSReservedPoints
	{
		public TSLaneConnector connector;

		public TSPoints point;
	}

	// Точки чужих соединений ближе 2 м к точке соединения - это пересечение на перекрестке.
	private const float NearDistanceSqr = 4f;

	/// <summary>
	/// Shared counter so every car gets a distinct nonzero ID. A reservationID of 0 means the point
	/// is free.
	/// </summary>
	private static int lastID;

	/// <summary>
	/// Shared by all cars and keyed by point. The list is built once, using the lane passed by the
	/// first lookup for that point.
	/// </summary>
	private static readonly Dictionary<TSPoints, List<TSPoints>> nearCache = new Dictionary<TSPoints, List<TSPoints>>();

	// Поворотники (необязательны).
	public GameObject leftTurnLight;

	public GameObject rightTurnLight;

	[NonSerialized]
	public TSLaneInfo[] lanes = new TSLaneInfo[0];

	[HideInInspector]
	public int myID;

	[HideInInspector]
	public int currentLane;

	[HideInInspector]
	public int currentWaypoint;

	[HideInInspector]
	public int previousWaypointSteer;

	[HideInInspector]
	public float relativeWPosMagnitude;

	[HideInInspector]
	public bool overTaking;

	[HideInInspector]
	public bool travelingOnConector;

	[NonSerialized]
	public TSPoints[] waypoints = new TSPoints[0];

	[NonSerialized]
	public TSPoints[] lastWaypoints = new TSPoints[0];

	[NonSerialized]
	public Queue<TSReservedPoints> reservedPoints = new Queue<TSReservedPoints>();

	[NonSerialized]
	public List<TSNextLaneSelection> nextTrackPath = new List<TSNextLaneSelection>();

	[NonSerialized]
	public Queue<TSLaneConnector> reservedConnectors = new Queue<TSLaneConnector>();

	private TSTrafficAI car;

	private int laneBeforeOvertaking;

	private int changeFrame = -1;

	private float turnLightOffTime;

	// Занятые точки чужих соединений: по соединению (въезд на перекресток) и по точке своего соединения.
	private readonly Dictionary<object, List<TSPoints>> held = new Dictionary<object, List<TSPoints>>();

	private void Awake()
	{
		// The ID is taken in Awake so it exists before any reservation is made.
		myID = ++lastID;
	}

	private void Start()
	{
		car = GetComponent<TSTrafficAI>();
		Init();
	}

	private void OnEnable()
	{
		// Rejoins the lanes when re-enabled. Before Start, car is null and Start does this
		// instead.
		if (car != null)
		{
			Init();
		}
	}

	private void OnDisable()
	{
		// Clears every point carrying this ID, so a disabled car leaves no reservations behind.
		UnreserveAll(true);
		TurnOffTurningLights();
	}

	// Встать на ближайшую точку полос.
	private void Init()
	{
		// Lanes come from the spawner when one exists. With no usable lane nothing starts, and
		// Update returns early.
		if (TSTrafficSpawner.I != null)
		{
			lanes = TSTrafficSpawner.I.lanes;
		}
		int bestLane = -1;
		int bestPoint = 0;
		float best = float.MaxValue;
		for (int i = 0; i < lanes.Length; i++)
		{
			if (lanes[i].points.Length == 0)
			{
				continue;
			}
			int point = NearestPoint(i);
			float dist = (lanes[i].points[point].point - transform.position).sqrMagnitude;
			if (dist < best)
			{
				best = dist;
				bestLane = i;
				bestPoint = point;
			}
		}
		if (bestLane != -1)
		{
			StartOnLane(bestLane, bestPoint);
		}
	}

	private void Update()
	{
		if (car == null || waypoints.Length == 0)
		{
			return;
		}
		// Passed points are released first so segDistance is current before GetBrake reserves
		// more.
		FreePassedPoints();
		// Текущая точка - первая дальше дистанции упреждения и впереди машины.
		for (int i = 0; i < 100; i++)
		{
			// Capped at 100 steps so a long run of close points cannot hold up a frame.
			Vector3 relative = transform.InverseTransformPoint(waypoints[currentWaypoint].point);
			relativeWPosMagnitude = relative.magnitude;
			if ((relativeWPosMagnitude >= car.LookAheadDistance && relative.z > 0f) || !NextWaypoint())
			{
				break;
			}
		}
		// Run again because NextWaypoint may have consumed a path entry.
		ExtendPath();
		if (turnLightOffTime > 0f && Time.time > turnLightOffTime)
		{
			TurnOffTurningLights();
		}
	}

	/// <summary>
	/// Index of the lane point nearest the car. A single-point lane gives 0.
	/// </summary>
	private int NearestPoint(int lane)
	{
		TSPoints[] points = lanes[lane].points;
		Vector3 pos = transform.position;
		int best = 0;
		for (int i = 1; i < points.Length; i++)
		{
			if ((points[i].point - pos).sqrMagnitude < (points[best].point - pos).sqrMagnitude)
			{
				best = i;
			}
		}
		return best;
	}

	// Новый путь с точки point полосы lane; курсор резервирования машины - туда же.
	private void StartOnLane(int lane, int point)
	{
		// Old reservations are dropped first, because the car's reservation cursor restarts on
		// this lane.
		UnreserveAll(false);
		overTaking = false;
		travelingOnConector = false;
		currentLane = lane;
		waypoints = lastWaypoints = lanes[lane].points;
		// Clamped so a start one past the end, as LaneChange may pass, stays a valid index.
		currentWaypoint = Mathf.Min(point, waypoints.Length - 1);
		previousWaypointSteer = Mathf.Max(currentWaypoint - 1, 0);
		nextTrackPath.Clear();
		nextTrackPath.Add(new TSNextLaneSelection { nextLane = lane });
		car.nextPathIndex = 0;
		car.previousWaypointCurve = currentWaypoint;
		car.lane = lane;
		car.currentConnector = null;
		ExtendPath();
	}

	// Путь на 4 участка вперед курсора машины: за полосой - случайное ее соединение, за соединением - полоса, в которую оно ведет.
	private void ExtendPath()
	{
		// Keeps at least four entries past car.nextPathIndex. Extension pauses while overtaking,
		// since the oncoming lane has no forward path.
		while (!overTaking && nextTrackPath.Count < car.nextPathIndex + 4)
		{
			TSNextLaneSelection last = nextTrackPath[nextTrackPath.Count - 1];
			TSNextLaneSelection next = default(TSNextLaneSelection);
			if (last.isConnector)
			{
				next.nextLane = ConnectorTarget(lanes[last.nextLane].connectors[last.nextConnector]);
			}
			else
			{
				next.isConnector = true;
				next.nextLane = last.nextLane;
				// Random.Range(0, 0) returns 0. The next check catches lanes without connectors
				// before indexing.
				next.nextConnector = UnityEngine.Random.Range(0, lanes[last.nextLane].connectors.Length);
				if (lanes[last.nextLane].connectors.Length == 0 || lanes[last.nextLane].connectors[next.nextConnector].points.Length == 0)
				{
					// A dead end stops extension. The path stays short and NextWaypoint stops at
					// its last entry.
					next.nextLane = -1;
				}
			}
			if (next.nextLane == -1)
			{
				return;
			}
			nextTrackPath.Add(next);
		}
	}

	// Полоса, начало которой ближе всего к концу соединения; -1 - тупик.
	private int ConnectorTarget(TSLaneConnector connector)
	{
		// Matches by distance alone: the nearest lane start to the connector end wins.
		Vector3 end = connector.points[connector.points.Length - 1].point;
		int target = -1;
		float best = float.MaxValue;
		for (int i = 0; i < lanes.Length; i++)
		{
			if (lanes[i].points.Length != 0 && (lanes[i].points[0].point - end).sqrMagnitude < best)
			{
				best = (lanes[i].points[0].point - end).sqrMagnitude;
				target = i;
			}
		}
		return target;
	}

	// Следующая точка пути; false - дальше ехать некуда.
	private bool NextWaypoint()
	{
		// While overtaking, the array is walked backwards.
		int next = currentWaypoint + ((!overTaking) ? 1 : (-1));
		// When overtaking, index 0 is never entered because it is the marker point added by
		// OverTaking.
		if ((!overTaking) ? (next < waypoints.Length) : (next > 0))
		{
			previousWaypointSteer = currentWaypoint;
			currentWaypoint = next;
			return true;
		}
		if (overTaking)
		{
			// Reaching the start of the oncoming lane ends the overtake.
			LaneChange(false);
			return false;
		}
		if (nextTrackPath.Count < 2)
		{
			return false;
		}
		// The front entry is consumed. The car's path index shifts down with it, or its point
		// cursor restarts if it was on that entry.
		nextTrackPath.RemoveAt(0);
		if (car.nextPathIndex > 0)
		{
			car.nextPathIndex--;
		}
		else
		{
			car.previousWaypointCurve = 0;
		}
		TSNextLaneSelection entry = nextTrackPath[0];
		travelingOnConector = entry.isConnector;
		currentLane = entry.nextLane;
		// lastWaypoints only follows lanes, so on a connector it still holds the previous lane.
		waypoints = (!entry.isConnector) ? (lastWaypoints = lanes[currentLane].points) : lanes[currentLane].connectors[entry.nextConnector].points;
		previousWaypointSteer = (currentWaypoint = 0);
		return true;
	}

	// Смена полосы на соседнюю попутную; при обгоне - возврат в свою полосу.
	public void LaneChange(bool left)
	{
		// While overtaking, the target is always the lane left before the overtake, whatever left
		// says.
		int lane = laneBeforeOvertaking;
		if (!overTaking)
		{
			if (travelingOnConector || currentLane >= lanes.Length)
			{
				return;
			}
			lane = (!left) ? lanes[currentLane].laneLinkRight : lanes[currentLane].laneLinkLeft;
		}
		// changeFrame allows at most one lane change or overtake per frame.
		if (lane < 0 || lane >= lanes.Length || lanes[lane].points.Length == 0 || changeFrame == Time.frameCount)
		{
			return;
		}
		// С обгона возвращаемся, когда своя полоса впереди свободна или встречная занята.
		if (overTaking && !LaneFree(lane) && (car.currenPoint.reservationID == 0 || car.currenPoint.reservationID == myID))
		{
			return;
		}
		changeFrame = Time.frameCount;
		// Starts one point past the nearest. StartOnLane clamps it at the lane end.
		StartOnLane(lane, NearestPoint(lane) + 1);
		TurnOnTurningLight(left);
	}

	// Нет чужих резервов на полосе от машины до дистанции торможения.
	private bool LaneFree(int lane)
	{
		TSPoints[] points = lanes[lane].points;
		float dist = 0f;
		// Scans forward from the nearest point, summing segment lengths until
		// car.maxLockaheadDistance is covered.
		for (int i = NearestPoint(lane); i < points.Length && dist < car.maxLockaheadDistance; i++)
		{
			if (points[i].reservationID != 0 && points[i].reservationID != myID)
			{
				return false;
			}
			dist += points[i].distanceToNextPoint;
		}
		return true;
	}

	// Обгон по встречной полосе: едем по ее точкам в обратную сторону (курсор машины идет вниз).
	public void OverTaking(bool left)
	{
		if (overTaking || travelingOnConector || currentLane >= lanes.Length || changeFrame == Time.frameCount)
		{
			return;
		}
		int lane = (!left) ? lanes[currentLane].laneLinkRight : lanes[currentLane].laneLinkLeft;
		if (lane < 0 || lane >= lanes.Length || lanes[lane].points.Length == 0)
		{
			return;
		}
		changeFrame = Time.frameCount;
		UnreserveAll(false);
		laneBeforeOvertaking = currentLane;
		TSPoints[] points = lanes[lane].points;
		// Точка 0 - конец встречной полосы, ее не занять: курсор машины не уйдет за край.
		lastWaypoints = new TSPoints[points.Length + 1];
		lastWaypoints[0] = new TSPoints();
		lastWaypoints[0].point = points[0].point;
		// -1 is neither 0 nor myID, so the car's reservation loop always stops here.
		lastWaypoints[0].reservationID = -1;
		Array.Copy(points, 0, lastWaypoints, 1, points.Length);
		overTaking = true;
		currentLane = lane;
		waypoints = lastWaypoints;
		// At least 1, so the cursor never starts on the marker point.
		currentWaypoint = Mathf.Max(NearestPoint(lane), 1);
		// The steering reference is the next higher index, which lies behind the car in this
		// direction.
		previousWaypointSteer = Mathf.Min(currentWaypoint + 1, points.Length);
		nextTrackPath.Clear();
		car.nextPathIndex = 0;
		car.previousWaypointCurve = currentWaypoint;
		car.lane = lane;
		car.currentConnector = null;
		TurnOnTurningLight(left);
	}

	// Занять точки соединений рядом со всем соединением (въезд на перекресток); false - светофор или их держит другая машина.
	public bool ReserveNearConnectorPoints(ref TSLaneConnector connector, int lane)
	{
		if (connector.connectorReservedByTrafficLight)
		{
			return false;
		}
		List<TSPoints> near = new List<TSPoints>();
		// Near points are gathered for every point of the connector, so the whole crossing is held
		// under the connector key.
		foreach (TSPoints point in connector.points)
		{
			near.AddRange(NearPoints(point, lane));
		}
		return Hold(near, connector);
	}

	// Занять точки чужих соединений рядом с точкой своего соединения; false - их держит другая машина.
	public bool ReserveNearConnectorPoints(ref TSPoints point, ref TSLaneConnector connector)
	{
		// Held under the point itself as key. FreePassedPoints releases it once the car has
		// passed.
		return Hold(NearPoints(point, car.lane), point);
	}

	public void UnReserveNearConnectorPoints(TSLaneConnector connector)
	{
		Release(connector);
	}

	// Снять все резервы машины; all - еще и любые точки полос с ее ID.
	public void UnreserveAll(bool all)
	{
		while (reservedPoints.Count != 0)
		{
			Free(reservedPoints.Dequeue().point);
		}
		reservedConnectors.Clear();
		foreach (List<TSPoints> list in held.Values)
		{
			foreach (TSPoints point in list)
			{
				Free(point);
			}
		}
		held.Clear();
		// all also clears points that carry this ID but are not tracked in the queues or held
		// lists.
		if (all)
		{
			foreach (TSLaneInfo laneInfo in lanes)
			{
				Array.ForEach(laneInfo.points, Free);
				foreach (TSLaneConnector connector in laneInfo.connectors)
				{
					Array.ForEach(connector.points, Free);
				}
			}
		}
		if (car != null)
		{
			car.segDistance = 0f;
		}
	}

	public void TurnOffTurningLights()
	{
		if (leftTurnLight != null)
		{
			leftTurnLight.SetActive(false);
		}
		if (rightTurnLight != null)
		{
			rightTurnLight.SetActive(false);
		}
		turnLightOffTime = 0f;
	}

	private void TurnOnTurningLight(bool left)
	{
		TurnOffTurningLights();
		GameObject turnLight = (!left) ? rightTurnLight : leftTurnLight;
		if (turnLight != null)
		{
			turnLight.SetActive(true);
		}
		// Update turns the light off two seconds later.
		turnLightOffTime = Time.time + 2f;
	}

	// Точки пути, оставшиеся позади машины, освобождаются.
	private void FreePassedPoints()
	{
		// A point counts as passed once it lies more than half the car length behind the car's
		// origin.
		while (reservedPoints.Count != 0 && transform.InverseTransformPoint(reservedPoints.Peek().point.point).z < (0f - car.carDepth) * 0.5f)
		{
			TSReservedPoints item = reservedPoints.Dequeue();
			Free(item.point);
			if (item.connector != null)
			{
				Release(item.point);
			}
			// segDistance is the reserved length still ahead. GetBrake clamps it at zero.
			car.segDistance -= item.point.distanceToNextPoint;
		}
	}

	/// <summary>
	/// Only this car's reservations are cleared. Other cars' are left alone.
	/// </summary>
	private void Free(TSPoints point)
	{
		if (point.reservationID == myID)
		{
			point.reservationID = 0;
			point.carwhoReserved = null;
		}
	}

	// Точки соединений других полос (не lane) рядом с точкой.
	private List<TSPoints> NearPoints(TSPoints point, int lane)
	{
		List<TSPoints> near;
		if (nearCache.TryGetValue(point, out near))
		{
			return near;
		}
		near = new List<TSPoints>();
		for (int i = 0; i < lanes.Length; i++)
		{
			if (i == lane)
			{
				continue;
			}
			foreach (TSLaneConnector connector in lanes[i].connectors)
			{
				foreach (TSPoints other in connector.points)
				{
					// Squared distances are compared, so 4 means within 2 units.
					if ((other.point - point.point).sqrMagnitude < NearDistanceSqr)
					{
						near.Add(other);
					}
				}
			}
		}
		nearCache[point] = near;
		return near;
	}

	// Все точки - этой машине под ключом key, или ни одной, если часть держит другая машина.
	private bool Hold(List<TSPoints> points, object key)
	{
		// All-or-nothing. Everything is checked before any write, so a failure leaves nothing half
		// held.
		foreach (TSPoints point in points)
		{
			if (point.reservationID != 0 && point.reservationID != myID)
			{
				return false;
			}
		}
		List<TSPoints> list;
		if (!held.TryGetValue(key, out list))
		{
			// A point may sit under several keys. Release checks the others before freeing it.
			list = (held[key] = new List<TSPoints>());
		}
		foreach (TSPoints point in points)
		{
			point.reservationID = myID;
			point.carwhoReserved = car;
			list.Add(point);
		}
		return true;
	}

	// Снять точки ключа key, кроме тех, что еще держит другой ключ.
	private void Release(object key)
	{
		List<TSPoints> list;
		if (!held.TryGetValue(key, out list))
		{
			return;
		}
		// Removed before the scan so the key's own list does not count as still holding its
		// points.
		held.Remove(key);
		foreach (TSPoints point in list)
		{
			bool stillHeld = false;
			foreach (List<TSPoints> other in held.Values)
			{
				stillHeld |= other.Contains(point);
			}
			if (!stillHeld)
			{
				Free(point);
			}
		}
	}
}
