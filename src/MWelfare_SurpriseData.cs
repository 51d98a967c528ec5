using System;
using System.Collections.Generic;
using UnityEngine;

public class MWelfare_SurpriseData : MonoBehaviour
{
}
