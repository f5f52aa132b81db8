/*
 * Passes this object's NGUI press state to the scene's MainCameraController through its _uiTouched
 * flag.
 */
using UnityEngine;

public class UIClickCheck : MonoBehaviour
{
    protected MainCameraController _mainCameraController;
    void Start()
    {
        _mainCameraController = FindObjectOfType<MainCameraController>();
    }

	void OnPress( bool pressed )
	{
        _mainCameraController._uiTouched = pressed;
	}
}
