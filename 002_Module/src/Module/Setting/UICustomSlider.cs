using UnityEngine.UI;

namespace Module.Setting
{
    /// <summary>
    /// Settings slider whose value is also set from the robot's reply or the stored setting.
    /// </summary>
    public class UICustomSlider : Slider
    {
        public void SetValue(float value)
        {
            this.value = value;
        }
    }
}
