using System;
using System.Collections.Generic;
using UnityEngine;

public class UIActivity_Pinjiu : UIController
{
}
