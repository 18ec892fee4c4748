using UnityEngine.Events;

// Этот класс содержит значение для условия
public class ConditionInfo
{
    /// <summary>
    /// This is a class, so every holder of an instance sees the same value.
    /// </summary>
    public int Value;
}
