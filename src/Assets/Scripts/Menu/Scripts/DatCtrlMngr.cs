using UnityEngine;

public class DatCtrlMngr : MonoBehaviour {

}
