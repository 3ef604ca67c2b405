// Stand-in for Energy Bar Toolkit: a bar, drawn nowhere here, and its filled renderer's colour.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public void SetValueMin(int value) { }
    public void SetValueMax(int value) { }
    public void SetValueCurrent(int value) { }
}

namespace EnergyBarToolkit
{
    public class FilledRendererUGUI : MonoBehaviour
    {
        public Color spriteBarColor = Color.white;
    }
}
