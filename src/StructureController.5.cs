using System;
using UnityEngine;
using Random = System.Random;

public partial class StructureController : MonoBehaviour {
}
