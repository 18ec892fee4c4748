using UnityEngine;

public class EnterToBuildingPanelUI : IPanelElementUI
{

}
