/*
 * Generic marker interface that declares no members.
 */
namespace MissionTask.Tutor
{
    public interface ITaskProgress<T>
    {
    }
}
