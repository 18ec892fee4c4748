/*
 * Generic marker interface over type T that declares no members.
 */
namespace MissionTask.Tutor
{
    public interface IMission<T>
    {
    }
}
