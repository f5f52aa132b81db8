/*
 * Shows a staff roll whose container is dragged vertically, and hides it on click. Open sets
 * _limitPos to half the container height minus 360 and starts the container at -_limitPos. OnDrag
 * snaps the container back to ±_limitPos before adding each drag delta.
 */
using UnityEngine;

public class StaffrollPanel : MonoBehaviour
{
    [SerializeField] private GameObject _panel;
    [SerializeField] private UIWidget _container;

    private float _limitPos;

    public void Open()
    {
        NGUITools.SetActive(_panel, true);

        // A height of 2000 gives 640, so the container starts at y = -640.
        _limitPos = _container.height / 2f - 360f;

        _container.transform.localPosition = new Vector3(0f, -_limitPos, 0f);
    }

	private void OnClick()
	{
        NGUITools.SetActive(_panel, false);
	}

    private void OnDrag(Vector2 delta)
    {
        // The snap happens before the delta is added, so one drag step can still carry the
        // container past the limit.
        if (delta.y < 0)
        {
            if (_container.transform.localPosition.y <= -_limitPos)
            {
                _container.transform.localPosition = new Vector3(0f, -_limitPos, 0f);
            }
        }
        else
        {
            if (_limitPos <= _container.transform.localPosition.y)
            {
                _container.transform.localPosition = new Vector3(0f, _limitPos, 0f);
            }
        }

        _container.transform.localPosition = new Vector3(0f,
                                                         _container.transform.localPosition.y + delta.y,
                                                         0f);
    }
}
