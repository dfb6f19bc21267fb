using System;
using System.Collections.Generic;

// One group of an endless level: the layer numbers the next layer is drawn from.
[Serializable]
public class LayerStruct
{
    /// <summary>
    /// These are 1-based layer numbers. An empty group makes GetNextLevel return -1.
    /// </summary>
    public List<int> layers = new List<int>();
}
