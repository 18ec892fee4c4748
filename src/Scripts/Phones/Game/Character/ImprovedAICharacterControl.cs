using System;
using UnityEngine;

/// <summary>
/// Drives a ThirdPersonCharacter from a NavMeshAgent. The agent plans the path and supplies
/// desiredVelocity, and the character does the actual moving and turning. Character and Agent must
/// be assigned before Awake, which dereferences both.
/// </summary>
public sealed class ImprovedAICharacterControl : MonoBehaviour
{
    const float epsStopDistance = 0.01f;
    const float acceleration = 0f;            // Ускорение, агенту не нужно. Агент обычно использует пути, поэтому сложного управления не надо.

    const float epsSqrDistanceForHunt = 0.1f; // Слишком короткое расстояние, не будет высчитано разницы, поэтому минимальное значение квадрата.
    const float epsRotate = 1;
    const float defaultWarpAI = 100f;

    [HideInInspector]
    public NavMeshAgent Agent;
    [HideInInspector]
    public CharAbout Character;
    private ThirdPersonCharacter moveControl;

    public TypeAITarget AITypeTarget = TypeAITarget.Dynamic;
    public MovementType TypeMove;
    public TypeAITransformControl AITypeControl = TypeAITransformControl.NonePositionControl;

    // Цели управления агентом
    public AIStateControl State = AIStateControl.NoActive;

    // Отслеживаемая цель
    private Transform target;
    //Отслеживая эту цель персонаж поворачивает только туловище
    private Transform lookTarget;
    // Конечная точка управления для агента
    private Vector3 targPos;
    // Нужно для оптимизации, чтобы не пересчитывать каждый кадр путь.
    private Vector3 lastTargPos;

    // Может ли агент повернуть только тело и в какую цель сморти параметр выше.
    private bool lookAtTarget;
    // Разрешенный epsilon для заканчивания агента 
    private float curRotateEps;
    // Активно ли управление агентом
    private bool IsActive;
    // Нужен ли сброс для выставленного пути, когда агент закочил его пройти и ждет новую цель.    
    // Независящая функция обработки МВД, когда он обнаруживает объект слежения, но не может дойти до него, так как нет коллайдера.
    // Нужно, чтобы он все равно дошел до него.
    public bool autoStopDisable;
    // Перемещения объекта
    public bool HuntTarget = true;
    public float SquareDistanceForHuntTarget = 2f;
    //Расстояние для остановки
    public float StoppingDistance = 0.5f;

    [Tooltip("Хак для оптимизации, значит переменной указывает на то,через какую разницу между предыдущим и текущим положением цели делать перерасчет SetDestination (<=0) - отключен, (>0) - включен. Определять в квадрате дистанции.")]
    public float HackToOptimize = -1f;


    #region Custom Events

    public event Action WasReachedTarget;

    public event Action WasStopped;

    public event Action WasResumed;

    public event Action IsLookTargetAsSignal;

    public event Action WasActive;

    public event Action WasDeactive;

    #endregion

    /// <summary>
    /// Наиболее подходящий размер радиуса для агента. Рецепт простейшая математика:
    /// Агент устанавливает сферу radius - она не может регулировать себя, но можно с помощью среднего scale по x и z вычислить приближенную форму к радиусу агента.
    /// </summary>
    /// <value>The get correct agent radius.</value>
    public float GetCorrectAgentRadius
    {
        get
        {
            // Scales the agent radius by the mean of the x and z scales. For example, radius 0.5
            // with scale x 2 and z 4 gives 0.5 * 3 = 1.5.
            return Agent.radius * ((transform.localScale.x + transform.localScale.z) * 0.5f);
        }
    }

    public bool ReachTarget
    {
        get
        {
            // False whenever Agent is null, regardless of State.
            return Agent != null && State == AIStateControl.ReachedTarget;
        }
    }

    public void SetStoppingDistance(float stopDist)
    {
        // Values below 0.01 are raised to 0.01, so zero or negative input never reaches the agent.
        StoppingDistance = (stopDist < epsStopDistance) ? epsStopDistance : stopDist;
        Agent.stoppingDistance = StoppingDistance;
    }

    // Используется обработкой МВД
    public void SetHunterDistance(float huntDist)
    {
        // Stored squared because Update compares it against squared distances. A hunt distance of
        // 3 stores 9, while 0.2 would give 0.04 and is raised to the 0.1 floor (about 0.32 units).
        SquareDistanceForHuntTarget = (huntDist * huntDist < epsSqrDistanceForHunt) ? epsSqrDistanceForHunt : huntDist * huntDist;
    }

    public void WarpCharacter(Vector3 _pos)
    {
        // Moves the transform and the agent together, so the next nextPosition sync sees no gap
        // and triggers no warp reset.
        Character.TF.position = _pos;
        Agent.Warp(_pos);
    }

    // Приостановить управление агентом 
    public void Active(bool state)
    {
        IsActive = state;

        // Deactivation clears both targets and zeroes direction and step so the character stands
        // still. Afterwards Update only keeps the agent synced to the character.
        if (!IsActive)
        {
            target = null;
            LookAtTarget();
            if (Agent!=null && Agent.isActiveAndEnabled)
                Agent.Stop();
            State = AIStateControl.NoActive;
            moveControl.Info.TypeMove = MovementType.Idle;
            moveControl.Info.Direction.x = 0f;
            moveControl.Info.Direction.y = 0f;
            moveControl.Info.Direction.z = 0f;
            moveControl.Info.DeltaMove.x = 0f;
            moveControl.Info.DeltaMove.y = 0f;
            moveControl.Info.DeltaMove.z = 0f;
            if (WasDeactive != null) WasDeactive();
        }
        else
        {
            // Activation always starts in Stopped, and nothing moves until SetTarget or Move.
            State = AIStateControl.Stopped;
            if (WasActive != null) WasActive();
        }
    }

    // Методом автоопределения установить автоконфигурацию
    private void SetDefault()
    {
        // Turning is done by moveControl from Info.Direction, so the agent must not rotate the
        // transform.
        Agent.updateRotation = false;      // Сразу необходимо отключить процессинга для поворота
        // In NonePositionControl, Update copies the character position back into
        // Agent.nextPosition instead.
        Agent.updatePosition = AITypeControl == TypeAITransformControl.PositionControl; // Установка для агента режима управления само позиции

        SetStoppingDistance(StoppingDistance);               // Остановочная дистанция

        Agent.speed = epsSqrDistanceForHunt;                 // Скорость
        Agent.acceleration = acceleration;       // Ускорение, агенту не нужно. Агент обычно использует пути, поэтому сложного управления не надо.
        Agent.angularSpeed = 360f;               // Угловая скорость - переход на 90 градусов равняется 1/4 секунды

        State = AIStateControl.Stopped;      // Начальный стейт

        target = null;
        LookAtTarget();
    }

    // Установить цель
    public void SetTarget(Transform Target)
    {
        // A null target stops the agent and leaves it in the Stopped state.
        if (Target == null)
        {
            target = null;
            Stop();
            return;
        }

        switch (AITypeTarget)
        {
            // A static target is read once here, and later movement of the transform is ignored.
            case (TypeAITarget.Static):
                targPos = Target.position;
                Agent.SetDestination(targPos);
                break;
            case (TypeAITarget.Dynamic):
                // A dynamic target is only stored here, and Update re-reads its position every
                // frame.
                target = Target;
                break;
        }
        Move();
    }

    public void SetTarget(Vector3 Target)
    {
        // Switches the mode to Static for good, so later SetTarget(Transform) calls also treat
        // their target as static until AITypeTarget is changed back.
        AITypeTarget = TypeAITarget.Static;
        targPos = Target;
        Agent.SetDestination(targPos);
        Move();
    }

    // Остановить
    public void Stop()
    {
        // Guarded by state so repeated calls neither re-stop the agent nor raise WasStopped again.
        // Move and ReachedEnd follow the same pattern.
        if (State != AIStateControl.Stopped)
        {
            State = AIStateControl.Stopped;
            Agent.Stop();
            if (WasStopped != null) WasStopped();
        }
    }

    // Переход в движение
    public void Move()
    {
        if (State != AIStateControl.Resumed)
        {
            State = AIStateControl.Resumed;
            Agent.Resume();
            if (WasResumed != null) WasResumed();
        }
    }

    // Когда мы дошли до конечного парметра режима ReachedTarget - обычно перед этим был ресетнут Агент
    private void ReachedEnd()
    {
        if (State != AIStateControl.ReachedTarget)
        {
            State = AIStateControl.ReachedTarget;
            // ResetPath drops the finished path, so hasPath stays false until a new destination is
            // set.
            Agent.Stop();
            Agent.ResetPath();
            if (WasReachedTarget != null) WasReachedTarget();
        }
    }

    // Сделать, чтобы агент посмотрел на цель         
    public void LookAtTarget()
    {
        LookAtTarget(target);
    }

    public void LookAtTarget(float manualEps)
    {
        LookAtTarget(target);
        // Must follow the call above, which resets the tolerance to epsRotate.
        curRotateEps = manualEps;
    }

    public void LookAtTarget(Transform Target)
    {
        if (Target == null)
        {
            if (lookAtTarget)
            {
                lookAtTarget = false;
                lookTarget = null;
                curRotateEps = epsRotate;
            }
            return;
        }

        // Passing the same target again keeps the current tolerance, including one set manually.
        if (lookTarget == Target)
            return;

        lookAtTarget = true;
        lookTarget = Target;
        curRotateEps = epsRotate;
    }

    /// <summary>
    /// Returns true and trims the x and z of DeltaMove to the remaining offset when this frame's
    /// step would reach or pass EndPos, so the character lands on the end point instead of
    /// overshooting. For example, with step (0.2, 0, 0) and the end point 0.1 ahead, the parameter
    /// is 0.02 / 0.04 = 0.5 and the side offset is 0, so the step becomes (0.1, 0, 0).
    /// </summary>
    private bool CheckForDeltaMove(Vector3 EndPos)
    {
        // Если у агента короткий или полностью остановился путь, то проверяем, попадает ли конечная точка в текущий шаг перемещения.
        MoveInfo temp = moveControl.Info;

        float x = EndPos.x - temp.CurPos.x;
        float y = EndPos.y - temp.CurPos.y;
        float z = EndPos.z - temp.CurPos.z;

        // Квадрат длины шага перемещения в плоскости xOz
        float moveEqual = temp.DeltaMove.x * temp.DeltaMove.x + temp.DeltaMove.z * temp.DeltaMove.z;

        if (moveEqual > 0)
        {
            // Скалярное произведение вектора до конечной точки и шага перемещения
            float deltaBetweenNextPos_Projection = x * temp.DeltaMove.x + y * temp.DeltaMove.y + z * temp.DeltaMove.z;
            float deltaBetweenNextPos_Equal;
            Vector3 crossPos = Vector3.zero;
            // A single-pass loop used as a breakable block. A break falls through to the plain
            // distance test below.
            do
            {
                // Параметр проекции конечной точки на шаг перемещения
                deltaBetweenNextPos_Equal = deltaBetweenNextPos_Projection / moveEqual;

                // Outside 0..1 the projection lies behind the character or beyond this step.
                if (deltaBetweenNextPos_Equal < 0.0f)
                    break;
                if (deltaBetweenNextPos_Equal > 1.0f)
                    break;

                // Отклонение конечной точки от ее проекции на оси xOz
                crossPos.x = EndPos.x - (temp.CurPos.x + deltaBetweenNextPos_Equal * temp.DeltaMove.x);
                crossPos.z = EndPos.z - (temp.CurPos.z + deltaBetweenNextPos_Equal * temp.DeltaMove.z);

                // The side offset must be shorter than the step itself, compared squared.
                if (crossPos.x * crossPos.x + crossPos.z * crossPos.z < moveEqual)
                {
                    // Используем остаточные значения для перемещения.
                    temp.DeltaMove.x = x;
                    temp.DeltaMove.z = z;
                    return true;
                }
            } while (false);

            // Also catches end points off the step line that are already closer than one step, or
            // closer than about 0.32 units (0.1 squared).
            float deltaXZVectorSqr = x * x + z * z + y * y;

            // Если квадрат расстояния до конечной точки меньше шага или минимального порога
            if (deltaXZVectorSqr<moveEqual || deltaXZVectorSqr < epsSqrDistanceForHunt)
            {
                // То будем только через остаточный вектор
                temp.DeltaMove.x = x;
                temp.DeltaMove.z = z;
                return true;
            }
        }
        // A zero step in x and z never reports arrival here, so Update then relies on
        // remainingDistance.
        return false;
    }

    #region MonoBehavious

    private void Awake()
    {
        if (Character.MoveControl == null)
        {
            moveControl = GetComponent<ThirdPersonCharacter>();
        }
        else
        {
            moveControl = Character.MoveControl;
        }
        
        SetDefault(); // Автоопределение всех параметров агента
    }

    private void Update()
    {
        // Transitions are only collected as flags during the frame and applied after the move and
        // agent sync, so the whole frame runs in the state it started with.
        if (State != AIStateControl.NoActive)
        {
            bool CONTINUECHECK = false; // Переменная для определения, нужно ли управление
            bool STOP = false;          // Переменная для определения, нужно ли перейти в стоп режим
            bool RESUME = false;        // Переменная для определения, нужно ли перейти в резюмед режим
            bool RESETAGENT = false;    // Переменная для определения, нужно ли ресетнуть агента
            bool ONLOOKASSIGNAL = false;// Переменная определения, когда выставлен сигнал смотрю на цель.

            moveControl.Info.DampAnim = 0;

            // Looking takes priority. While a look target is set, the path is not followed and the
            // character turns in place.
            if (lookTarget)
            {
                // Если есть объект для просмотра

                if (lookTarget == null)
                {
                    LookAtTarget(null);
                    EditorDebugError.AnyError(GetType(), "LookTarget is null");
                }
                else
                {
                    Vector3 targetPos = lookTarget.position;
                    Vector3 curPos = Character.TF.position;

                    // Получаем напраление
                    moveControl.Info.Direction.x = targetPos.x - curPos.x;
                    moveControl.Info.Direction.z = targetPos.z - curPos.z;

                    moveControl.Info.TypeMove = MovementType.Idle;
                    moveControl.PrepareToMove();
                    float diff = Quaternion.Angle(moveControl.Info.FutureRotate, moveControl.Info.CurRotate);
                    // Compares the squared angle in degrees against the tolerance. The default 1
                    // finishes below 1°, and a manual tolerance of 25 finishes below 5°.
                    if (diff * diff < curRotateEps)
                    {
                        LookAtTarget(null);

                        // The look target is cleared here, so the signal fires once per
                        // LookAtTarget call.
                        ONLOOKASSIGNAL = CONTINUECHECK = true;
                    }
                }
                
            }
            else if (State == AIStateControl.Resumed)
            {
                // Обычный процессинг агента
                moveControl.Info.TypeMove = TypeMove;
                moveControl.Info.Direction = Agent.desiredVelocity;

                moveControl.PrepareToMove();

                // TypeAITarget - если был dynamic и цель пропала, то останавливаемся
                if (AITypeTarget == TypeAITarget.Dynamic && target == null)
                {
                    STOP = CONTINUECHECK = true;
                }
                else
                {
                    if (AITypeTarget == TypeAITarget.Dynamic)
                    {
                        targPos = target.position;
                        // HackToOptimize - это координаты, при превышении которых нужно сделать перерасчет.
                        if (HackToOptimize > 0f)
                        {
                            // HackToOptimize is a squared distance. A value of 0.25 re-plans only
                            // after the target moves more than 0.5 units from where the last path
                            // was requested.
                            if ((targPos.x - lastTargPos.x) * (targPos.x - lastTargPos.x) + (targPos.y - lastTargPos.y) * (targPos.y - lastTargPos.y) + (targPos.z - lastTargPos.z) * (targPos.z - lastTargPos.z) > HackToOptimize)
                            {
                                // Методы которые просчитывают путь отнимают много памяти и времени, когда позицию можно попроптувать и обойтись velocity, то выгодно.
                                Agent.SetDestination(targPos);
                                lastTargPos = targPos;
                            }
                        } else
                        {
                            // Without the threshold, a path is requested every frame.
                            Agent.SetDestination(targPos);
                        }
                    }

                    // если не заблочен и есть путь и нет ошибок в будущем пути
                    if (Agent.pathStatus != NavMeshPathStatus.PathInvalid && Agent.hasPath && !Agent.pathPending)
                    {
                        // если установлен конец пути или расстояние удаленности меньше установленной остановки 
                        if (CheckForDeltaMove(Agent.pathEndPosition) || Agent.remainingDistance <= StoppingDistance)
                        {
                            // Что путь пройден
                            RESETAGENT = CONTINUECHECK = true;
                        }
                    }
                }

            }
            else if (State == AIStateControl.ReachedTarget)
            {
                // Данный стейт используется, когда агент закончил путь и установлен флаг для проверки цели

                moveControl.Info.TypeMove = MovementType.Idle;
                moveControl.Info.Direction.x = 0;
                moveControl.Info.Direction.y = 0;
                moveControl.Info.Direction.z = 0;
                moveControl.PrepareToMove();

                // Если должен следовать за целью и не заблокирован
                if (HuntTarget && AITypeTarget == TypeAITarget.Dynamic && target != null)
                {
                    // With the default SquareDistanceForHuntTarget of 2, the target must get
                    // farther than about 1.41 units before the chase resumes.
                    Vector3 target_Pos = target.position;
                    // То делаем проверку на то превышается ли квадрат удаленности от цели
                    if ((target_Pos.x - moveControl.Info.CurPos.x) * (target_Pos.x - moveControl.Info.CurPos.x) + (target_Pos.y - moveControl.Info.CurPos.y) * (target_Pos.y - moveControl.Info.CurPos.y) + (target_Pos.z - moveControl.Info.CurPos.z) * (target_Pos.z - moveControl.Info.CurPos.z) > SquareDistanceForHuntTarget)
                    {
                        // Если цель отдалилась - идем дальше
                        CONTINUECHECK = RESUME = true;
                    }
                }
                else
                {
                    // То сбрасываем 
                    target = null;
                }
            }
            else if (State == AIStateControl.Stopped)
            {
                // Данный стейт применяется, когда агент не двигается, а поворачивается, также сброс параметров у него.
                moveControl.Info.TypeMove = MovementType.Idle;
                moveControl.Info.Direction.x = 0;
                moveControl.Info.Direction.y = 0;
                moveControl.Info.Direction.z = 0;
                moveControl.PrepareToMove();
            }

            // Runs in every active state, so Stopped and ReachedTarget still apply the zeroed
            // direction.
            moveControl.Move();     // Процессим

            if (AITypeControl == TypeAITransformControl.NonePositionControl)
            {
                Vector3 deltaNextPoss = Agent.nextPosition;
                deltaNextPoss.x = deltaNextPoss.x - moveControl.Info.CurPos.x;
                deltaNextPoss.y = deltaNextPoss.y - moveControl.Info.CurPos.y;
                deltaNextPoss.z = deltaNextPoss.z - moveControl.Info.CurPos.z;
                // defaultWarpAI is squared, so a gap over 10 units is treated as a broken agent
                // and the agent is warped to the character.
                if (deltaNextPoss.x * deltaNextPoss.x + deltaNextPoss.y * deltaNextPoss.y + deltaNextPoss.z * deltaNextPoss.z > defaultWarpAI)
                {
                    // Что то пошло не так с агентом, сбрасываем его.
                    Agent.Warp(Character.TF.position);
                }
                else
                {
                    // Keeps the agent's simulated position on the character, so the next
                    // desiredVelocity starts from where the character really is.
                    Agent.nextPosition = moveControl.Info.CurPos;
                }
            }


            // Текущий процессинг, который определяет конечные стейты агента:
            // CONTINUECHECK - > проверка цели, если все равно цель был не сброшен, то тогда script игнорирует
            // STOP - > Переход в режим стоп ( нет цели )
            // RESUME -> Переход в режим резюмед ( идем до определенной цели и обрабатываем ии)
            // RESETAGENT - сбрасываем агента, т.к. конец пути патрулирования и сбрасываем агента ( он нам уже не понадобиться, пока цель не будет сброшена)

            if (CONTINUECHECK)
            {
                // Transitions are applied in this order: look signal, arrival, stop, resume.
                if (ONLOOKASSIGNAL && IsLookTargetAsSignal != null)
                    IsLookTargetAsSignal();
                // With autoStopDisable set, reaching the end never moves to ReachedTarget. The
                // agent stays Resumed and keeps heading for the target.
                if (RESETAGENT && !autoStopDisable)
                    ReachedEnd();
                if (STOP)
                    // Цель пропала - останавливаемся.
                    Stop();
                if (RESUME)
                    //Если дошли до цели и устанвлен флаг резюма
                    Move();
            }

        }
        else if (AITypeControl == TypeAITransformControl.NonePositionControl)
        {
            // An inactive agent still follows the character, so it is in place when activation
            // resumes.
            Vector3 deltaNextPoss = Agent.nextPosition;
            deltaNextPoss.x = deltaNextPoss.x - moveControl.Info.CurPos.x;
            deltaNextPoss.y = deltaNextPoss.y - moveControl.Info.CurPos.y;
            deltaNextPoss.z = deltaNextPoss.z - moveControl.Info.CurPos.z;
            if (deltaNextPoss.x * deltaNextPoss.x + deltaNextPoss.y * deltaNextPoss.y + deltaNextPoss.z * deltaNextPoss.z > defaultWarpAI)
            {
                // Что то пошло не так с агентом, сбрасываем его.
                Agent.Warp(Character.TF.position);
            }
            else
            {
                Agent.nextPosition = moveControl.Info.CurPos;
            }
        }
    }
    #endregion
    public enum AIStateControl
    {
        NoActive = 0,
        Stopped = 1,
        Resumed = 2,
        ReachedTarget = 3
    }

    public enum TypeAITarget
    {
        Dynamic = 0,
        Static = 1
    }

    public enum TypeAITransformControl
    {
        NonePositionControl = 0,
        PositionControl = 1
    }
}
