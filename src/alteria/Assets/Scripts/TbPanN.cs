using UnityEngine;

public class TbPanN : MonoBehaviour
{
    public CategoryType PanelType; //тип панелей должен соответствовать индексу в PanelsN.cs (что бы в 
    //PanelsN Panels[0] == TbPanN PanelType = CategoryType.WEAPONS)
}
