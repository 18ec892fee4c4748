/*
 * Subclass of PanelElementUI that adds no members of its own.
 */
using UnityEngine;

public class EnterToBuildingPanelUI : PanelElementUI
{

}
