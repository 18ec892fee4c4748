using UnityEngine;

/// <summary>
/// Holds only the category of this panel, which must match its index as noted below.
/// </summary>
public class TabPanel : MonoBehaviour
{
    public CategoryType PanelType; //тип панелей должен соответствовать индексу в PanelsN.cs (что бы в 
    //PanelsN Panels[0] == TabPanel PanelType = CategoryType.WEAPONS)
}
