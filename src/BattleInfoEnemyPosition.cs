using UnityEngine;

/// <summary>
/// Marker for one enemy hero, kept on screen over its world-space position. Unlike the hero
/// marker it cannot be selected.
/// </summary>
public class BattleInfoEnemyPosition : MonoBehaviour {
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

    private Vector3 _position = Vector3.one;

    private Camera _mainCamera;
    private Camera _uiCamera;

    private bool _isRender = false;

    private int _index = -1;

    public Vector3 Coord {
        get { return _position; }
    }

    /// <summary>
    /// Runs only after Open, repositioning the marker every frame over its world point, as
    /// BattleInfoHeroPosition does.
    /// </summary>
    void Update() {
        if (_isRender) {
            if (_mainCamera == null) {
                _mainCamera = Camera.main;
            }

            if (_uiCamera == null) {
                _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
            }

            if (_mainCamera != null && _uiCamera != null) {
                Vector3 localPos = NGUIMath.WorldToLocalPoint(_position, _mainCamera, _uiCamera, transform);
                localPos.z = 0;
                transform.localPosition = localPos;
            }
        }
    }

    /// <summary>
    /// index is 0-based, and the label shows index + 1.
    /// </summary>
    public void Open(Texture2D portrait, int index, Vector3 position, int enchantCount) {
        _index = index;

        _portraitTexture.mainTexture = portrait;
        _flagNumberLabel.text = string.Format("{0}", _index + 1);

        _position = position;

        _isRender = true;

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

    /// <summary>
    /// Each marker owns a band of five depths starting at order * 5, so overlapping markers never
    /// interleave; the labels are on top.
    /// </summary>
    public void SetDepth(int order) {
        UIWidget thisWidget = gameObject.GetComponent<UIWidget>();
        if (thisWidget != null) {
            thisWidget.depth = order * 5;
        }
        _portraitTexture.depth = order * 5 + 1;
        _frameSprite.depth = order * 5 + 2;
        _flagSprite.depth = order * 5 + 3;
        _flagNumberLabel.depth = order * 5 + 4;
        _enchantCountLabel.depth = order * 5 + 4;
    }
}
