/*
 * Plain data for one task row, filled by the list generator and read by the row view.
 */
using UnityEngine;
using UnityEngine.UI;


public class TasksModel
{
    public int ID;
    public string Description;
    public int Type;
    public int Reward;
    public bool isComplete;
    public int duration;
}
