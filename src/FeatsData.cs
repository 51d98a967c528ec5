using System;
using System.Collections.Generic;

public class FeatsData : Singleton<FeatsData>
{
}
