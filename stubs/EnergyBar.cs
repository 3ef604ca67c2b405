// Stand-in for Energy Bar Toolkit: a bar and its filled renderer, holding their values.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public int valueMin { get; private set; }
    public int valueMax { get; private set; }
    public int valueCurrent { get; private set; }

    public void SetValueMin(int value) { valueMin = value; }
    public void SetValueMax(int value) { valueMax = value; }
    public void SetValueCurrent(int value) { valueCurrent = value; }
}

namespace EnergyBarToolkit
{
    public class FilledRendererUGUI : MonoBehaviour
    {
        public Color spriteBarColor = Color.white;
    }
}
