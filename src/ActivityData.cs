using System;
using System.Collections.Generic;

public class ActivityData
{
}
