using System;
using System.Collections.Generic;
using UnityEngine;

public class MFeats_ChildTab : MonoBehaviour
{
}
