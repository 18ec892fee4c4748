/*
 * Walks an NPC along sidewalk lanes. Info holds the current lane, point index and direction, and
 * GoNext steps the index and sets that point as the AI target. While enabled, GoNext is subscribed
 * to the AI's WasReachedTarget, so each arrival chains into the next step. At a lane end it hops
 * to a random linked lane or turns back. MoveNearLane attaches a walker that has no lane to the
 * closest sidewalk point, Retreat reverses direction when a given position lies toward the current
 * point, and IgnoreWalking blocks these route changes.
 */
using UnityEngine;

/// <summary>
/// Класс, который описывает базовые принципы и функции для ходячих бандитов
/// </summary>
[RequireComponent(typeof(ImprovedAICharacterControl))]
public class WalkerController : MonoBehaviour
{
    [HideInInspector]
    public ImprovedAICharacterControl AI;    //компонент, за счет которого осуществляется навигация ходячего

    [HideInInspector]
    public WalkerDirectionInfo Info;         //параметры/состояния ходячего 

    [HideInInspector]
    public bool IgnoreWalking;               //true = не гулять

    LaneController lc;

    protected virtual void Awake()
    {
        AI = GetComponent<ImprovedAICharacterControl>();
    }

    protected virtual void OnEnable()
    {
        AI.WasReachedTarget += GoNext;
    }

    protected virtual void OnDisable()
    {
        AI.WasReachedTarget -= GoNext;
    }
    
    /// <summary>
    /// Возвращает точку, близкую к текущей точке маршрута в направлении обхода
    /// </summary>
    /// <returns>The pseudo point closest to current.</returns>
    public Vector3 GetPseudoPointClosestToCurrent()
    {
        // Returns a random point on the segment from the current point to the next one in the
        // walking direction: r = 0.25 on (0,0,0) to (8,0,0) gives (2,0,0). At the last point in
        // that direction, the point itself is returned.
        lc = Info.lane;
        Vector3 start, end;

        int curN = Info.curPoint;
        if (Info.inverseDirection)
        {
            if (curN == 0)
                return lc.points[0];
            start = lc.points[curN];
            end = lc.points[curN - 1];
        }
        else
        {
            if (curN == lc.CountPoints - 1)
                return lc.points[lc.CountPoints - 1];
            start = lc.points[curN];
            end = lc.points[curN + 1];
        }
        float r = Random.Range(0f, 1f);
        start.x += r * (end.x - start.x);
        start.y += r * (end.y - start.y);
        start.z += r * (end.z - start.z);

        return start;
    }
    
    /// <summary>
    /// Ближайшая к ходячему бандиту псевдоточка на отрезке в соответствии с направлением обхода
    /// </summary>
    /// <returns>The closest pseudo point.</returns>
    /// <param name="Cur">текущее положение ходячего</param>
    public Vector3 GetClosestPseudoPoint(Vector3 Cur)
    {


        // Projects Cur onto the current segment: k = dot(Cur - start, end - start) / |end -
        // start|^2, with the signs folded into VS and aaMod, and then clamped to the segment's
        // ends. With start (0,0,0), end (10,0,0) and Cur (4,0,3), k = 0.4 and the result is
        // (4,0,0).
        lc = Info.lane;
        Vector3 aa;
        Vector3 start, end, sToCur, Res;

        int curN = Info.curPoint;
        if (Info.inverseDirection)
        {
            if (curN == 0)
                return lc.points[0];
            start = lc.points[curN];
            end = lc.points[curN - 1];
        }
        else
        {
            if (curN == lc.CountPoints - 1)
                return lc.points[lc.CountPoints - 1];
            start = lc.points[curN];
            end = lc.points[curN + 1];
        }
        aa.x = end.x - start.x;
        aa.y = end.y - start.y;
        aa.z = end.z - start.z;

        sToCur.x = start.x - Cur.x;
        sToCur.y = start.y - Cur.y;
        sToCur.z = start.z - Cur.z;

        float VS = sToCur.x * aa.x + sToCur.y * aa.y + sToCur.z * aa.z;
        float aaMod = -1f / (aa.x * aa.x + aa.y * aa.y + aa.z * aa.z);

        float k = VS * aaMod;

        if (k < 0)
            Res = start;

        else if (k > 1)
            Res = end;

        else
        {
            Res.x = start.x + k * aa.x;
            Res.y = start.y + k * aa.y;
            Res.z = start.z + k * aa.z;
        }
        return Res;
    }

    /// <summary>
    /// Установить близлежащую точку маршрута, двинуться к ней
    /// </summary>
    public void MoveNearLane()
    {
        if (IgnoreWalking) return;

        Vector3 p = AI.Character.TF.position;

        //находим ближайшую точку и выбираем направление обхода
        Info.curPoint = SidewalkLanes.I.GetClosestPoint(p, out Info.lane);
        // The direction is a coin flip, and the target is the projection onto the segment leaving
        // the closest point in that direction, so the walker heads for the nearest spot on that
        // segment rather than to the point itself.
        Info.inverseDirection = Random.Range(0, 2) == 0;

        //остается только направится к ближайшей псевдоточке
        AI.SetTarget(GetClosestPseudoPoint(p));
    }

    /// <summary>
    /// Вернуться на предыдущий отрезок
    /// </summary>
    /// <param name="pos">Pos.</param>
    public void Retreat(Vector3 pos)
    {
        if (IgnoreWalking) return;
        if (Info.lane == null) { MoveNearLane(); return; }

        lc = Info.lane;
        Vector3 p = AI.Character.TF.position;
        Vector3 target = lc.points[Info.curPoint];

        // A positive dot product of (pos - here) and (current point - here) means pos lies on the
        // side the walker is heading toward, so the direction flips and GoNext picks the next
        // point the other way. For example, with the walker at the origin, the point at (5,0,0)
        // and pos at (3,0,1), the dot is 15 > 0, so it turns.
        if ((pos.x - p.x) * (target.x - p.x) + (pos.y - p.y) * (target.y - p.y) + (pos.z - p.z) * (target.z - p.z) > 0)
        {
            Info.inverseDirection = !Info.inverseDirection;
            GoNext();
        }
    }

    /// <summary>
    /// По достижении конечной точки переключаемся на следующую
    /// </summary>
    public void GoNext()
    {
        if (IgnoreWalking) return;
        if (Info.lane == null) { MoveNearLane(); return; }

        lc = Info.lane;
        // Steps curPoint by one in the current direction. At a lane end, a random link from
        // lanesFromStart or lanesFromEnd is taken, landing on NumTargetPoint; the direction flips
        // only if that point is the end the walker could not continue past, and otherwise it is
        // kept. At a dead end the walker reverses and steps back one point.
        if (Info.inverseDirection)
        {
            if (Info.curPoint == 0)
            {
                int count = lc.lanesFromStart.Length;
                if (count > 0)
                {
                    LaneController.LaneToLane link = lc.lanesFromStart[Random.Range(0, count)];
                    lc = link.targetLane;
                    Info.curPoint = link.NumTargetPoint;

                    if (Info.curPoint == 0) Info.inverseDirection = false;
                }
                else
                {
                    Info.inverseDirection = false;
                    Info.curPoint++;
                }
            }
            else 
                Info.curPoint--;

        }
        else if (Info.curPoint == lc.CountPoints - 1)
        {
            int count = lc.lanesFromEnd.Length;
            if (count > 0)
            {
                LaneController.LaneToLane link = lc.lanesFromEnd[Random.Range(0, count)];
                lc = link.targetLane;
                Info.curPoint = link.NumTargetPoint;

                if (Info.curPoint == lc.CountPoints - 1) Info.inverseDirection = true;
            }
            else
            {
                Info.inverseDirection = true;
                Info.curPoint--;
            }
        }
        else Info.curPoint++;

        // Info.lane is written only here, after any lane hop. Reaching the new target raises
        // WasReachedTarget, which calls GoNext again.
        Info.lane = lc;
        AI.SetTarget(lc.points[Info.curPoint]);
    }
}
