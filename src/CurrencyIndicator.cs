using UnityEngine;

/// <summary>
/// Label that counts toward the current currency over about one second instead of jumping.
/// </summary>
public class CurrencyIndicator : MonoBehaviour
{
    private UILabel _label;
    private int _current;

    private void Awake()
    {
        _label      = GetComponent<UILabel>();
        _current    = ProgressManager.GetCurrency();
        _label.text = Utils.FormatLargeInteger(_current);
    }

    private void Update()
    {
        int target = ProgressManager.GetCurrency();

        if(_current != target)
        {
            float duration = 1.0f;
            // The step is the remaining difference over one second, scaled by frame time. Example:
            // a gap of 600 at 0.016 s per frame moves by 9.
            float diff = target - _current;
            float step = diff / duration;
            int inc = (int)(step * RealTime.deltaTime);
            // Truncating toward zero can give 0 for small gaps, so a minimum step of one makes
            // sure the target is reached.
            if(inc == 0)
            {
                // Step by one towards the target
                if(_current > target)
                {
                    inc = -1;
                }
                else
                {
                    inc = 1;
                }
            }
            else if(inc > 0 && (_current + inc) > target)
            {
                // If the current value goes up and with this step it will 
                // supass the target, just keep one step for now until the 
                // next calculation time
                inc = 1;
            }
            else if(inc < 0 && (_current + inc) < target)
            {
                // Same as above but using the target lower
                inc = -1;
            }
            _current += inc;
            _label.text = Utils.FormatLargeInteger(_current);
        }
    }
}
