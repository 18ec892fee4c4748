// Объект звонка. 
// При принятии звонка запускается диалог.
// После его окончания срабатывает завершающее действие
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Call data: the caller name, dialog lines, and the actions run when the call starts, ends or is
/// rejected.
/// </summary>
public class Caller
{
    private string npcName;

    public string[] dialogText;
    public string NpcName { get { return npcName; } }

    public int ID;
    public int Part;
    public UnityAction StartTalkingEvent, EndTalkingEvent, RejectTalkingEvent;

    public Caller(string name)
    {
        npcName = name;
    }
} 
