// part of a mission, T - the mission which runs it
public interface ITask<T>
{
    /// <summary>
    /// Receives the running mission, which parts report completion or failure to.
    /// </summary>
    void TaskStart(T task);
    void TaskRelease();
    void TaskBreak();
}
