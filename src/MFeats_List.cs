using System;
using System.Collections.Generic;
using UnityEngine;

public class MFeats_List : MonoBehaviour
{
}
