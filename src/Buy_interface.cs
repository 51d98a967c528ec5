using System;
using System.Collections.Generic;

public class Buy_interface : Singleton<Buy_interface>
{
}
