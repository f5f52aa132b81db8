/*
 * Keeps a formation marker in the NGUI layer over a point in the 3D battle view and forwards taps
 * on it to the matching position manager. Open stores the portrait, deck index, world point and
 * enchant count, then starts tracking. From then on, Update projects that point into UI-local
 * space every frame. Taps go to SiegePositionChangeManager for siege weapons and to
 * HeroPositionChangeManager otherwise, both keyed by the stored deck index.
 */
using UnityEngine;

public class BattleInfoHeroPosition : MonoBehaviour {
    [SerializeField]
    private UITexture _portraitTexture;
    [SerializeField]
    private UISprite _frameSprite;
    [SerializeField]
    private UISprite _flagSprite;
    [SerializeField]
    private UILabel _flagNumberLabel;
    [SerializeField]
    private UILabel _enchantCountLabel;
    [SerializeField]
    private GameObject _selectable;
    [SerializeField]
    private GameObject _arrow;

    private Vector3 _position = Vector3.one;

    private Camera _mainCamera;
    private Camera _uiCamera;

    private bool _isRender = false;

    private int _deckIndex = -1;

    private bool _isSiegeWeapon = false;

    public Vector3 Coord {
        get { return _position; }
    }

    public bool IsSiegeWeapon {
        get { return _isSiegeWeapon; }
    }

    void Update() {
        // Nothing moves before Open sets _isRender. After that, both cameras are looked up lazily
        // and retried each frame until both exist.
        if (_isRender) {
            if (_mainCamera == null) {
                _mainCamera = Camera.main;
            }

            if (_uiCamera == null) {
                _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
            }

            if (_mainCamera != null && _uiCamera != null) {
                Vector3 localPos = NGUIMath.WorldToLocalPoint(_position, _mainCamera, _uiCamera, transform);
                // Z is zeroed so the widget stays on the UI plane, whatever depth the projection
                // gave.
                localPos.z = 0;
                transform.localPosition = localPos;
            }
        }
    }

    public void Open(Texture2D portrait, int deckIndex, Vector3 position, int enchantCount, bool isSiegeWeapon = false) {
        _deckIndex = deckIndex;

        _portraitTexture.mainTexture = portrait;

        // Siege weapons lose the flag sprite, but the number label is still set.
        if (isSiegeWeapon)
        {
            NGUITools.SetActive(_flagSprite.gameObject, false);
        }
        _flagNumberLabel.text = string.Format("{0}", _deckIndex + 1);

        _position = position;

        _isRender = true;

        _isSiegeWeapon = isSiegeWeapon;

        // Hero markers from index 5 upward get a half-transparent button color; siege markers keep
        // theirs.
        if (deckIndex >= 5 && !isSiegeWeapon) {
            if (GetComponent<UIButton>() != null) {
                GetComponent<UIButton>().defaultColor = new Color(1, 1, 1, 0.5f);
            }
        }

        if (enchantCount != 0) {
            _enchantCountLabel.text = string.Format("+{0}", enchantCount);
            if (enchantCount <= 5) {
                _enchantCountLabel.color = Constants.ENCHANT_COLOR;
            } else {
                _enchantCountLabel.color = Constants.OVER_ENCHANT_COLOR;
            }
        } else {
            _enchantCountLabel.text = string.Empty;
        }
    }

    public void SetDepth(int order) {
        UIWidget thisWidget = gameObject.GetComponent<UIWidget>();
        // Each marker owns a block of five depths, so markers with a higher order draw over those
        // with a lower one. For order 3, the base and highlight get 15 and the number, arrow and
        // enchant label get 19.
        thisWidget.depth = order * 5;
        _selectable.GetComponent<UISprite>().depth = order * 5;
        _portraitTexture.depth = order * 5 + 1;
        _frameSprite.depth = order * 5 + 2;
        _flagSprite.depth = order * 5 + 3;
        _flagNumberLabel.depth = order * 5 + 4;
        _arrow.GetComponent<UISprite>().depth = order * 5 + 4;
        _enchantCountLabel.depth = order * 5 + 4;
    }

    public void ToggleSelectable(bool flag) {
        NGUITools.SetActive(_selectable, flag);
        if (!flag) {
            NGUITools.SetActive(_arrow, false);
        }
    }

    public void ClickBattleInfoHeroPosition() {
        NGUITools.SetActive(_arrow, true);

        if (_isSiegeWeapon)
        {
            ClassSingleton<SiegePositionChangeManager>.Instance.SelectItem(_deckIndex);
        }
        else
        {
            ClassSingleton<HeroPositionChangeManager>.Instance.SelectHero(_deckIndex);
        }
    }
}
