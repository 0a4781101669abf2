using UnityEngine;

/// <summary>
/// Counts the frames of each second while enabled; the label shows the count.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    public UILabel Label;

    private int _frames;
    private float _elapsed;

    public void Update()
    {
        _frames++;
        _elapsed += Time.unscaledDeltaTime;
        if (_elapsed >= 1f)
        {
            if (Label != null)
            {
                Label.text = _frames + " FPS";
            }
            _frames = 0;
            _elapsed = 0f;
        }
    }
}
