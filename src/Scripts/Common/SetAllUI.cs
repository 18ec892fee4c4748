using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
