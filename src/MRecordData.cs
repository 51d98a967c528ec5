using System;
using System.Collections.Generic;
using UnityEngine;

public class MRecordData : MonoBehaviour
{
}
