/*
 * Turns clicks on the 3D direction arrows into formation direction changes on the battle window
 * set through Init. LateUpdate ignores presses over NGUI widgets, then raycasts from the main
 * camera against the Flag layer. On a hit, it passes the arrow's direction and the current
 * selection to SetFormationDirection. The selection comes from HeroPositionChangeManager, or else
 * from SiegePositionChangeManager. SetActiveDirPrefab hides the arrow for the active direction and
 * shows the other three.
 */
using UnityEngine;

public class DirectionFormationManager : MonoBehaviour
{

    [SerializeField]
    GameObject _PrefabDir1;
    [SerializeField]
    GameObject _PrefabDir3;
    [SerializeField]
    GameObject _PrefabDir7;
    [SerializeField]
    GameObject _PrefabDir9;
    BattleInfoWindow targetUI;
    public void Init(BattleInfoWindow ui)
    {
        targetUI = ui;
    }
    void LateUpdate()
    {
        // Nothing runs until Init has supplied a window.
        if (targetUI == null)
            return;

        if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            // A hovered NGUI widget means the press belongs to the UI, so the scene is not
            // hit-tested.
            if (UICamera.hoveredObject != null)
                return;
        }

        if(Input.GetMouseButtonDown(0))
        {
            // Only colliders on the Flag layer can be hit.
            int layerMask = 1 << LayerMask.NameToLayer("Flag");

            Camera targetCamera = Camera.main;
            if (targetCamera == null)
                return;

            RaycastHit[] hits = Physics.RaycastAll(targetCamera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, layerMask);
            if (hits.Length > 0)
            {
                long heroId = -1;
                PositionType type = PositionType.None;
                // A selected hero takes precedence over a selected siege item. Deck indices below
                // 5 count as Hero and higher ones as Extra, and the id sent is the deck entry
                // itself. For siege items, the id sent is the item index.
                if (ClassSingleton<HeroPositionChangeManager>.Instance.SelectedDeckIndex != -1)
                {
                    heroId = ClassSingleton<DeckManager>.Instance.CurrentSelectDeck[ClassSingleton<HeroPositionChangeManager>.Instance.SelectedDeckIndex];
                    type = ClassSingleton<HeroPositionChangeManager>.Instance.SelectedDeckIndex < 5 ? PositionType.Hero : PositionType.Extra;
                }
                else if (ClassSingleton<SiegePositionChangeManager>.Instance.SelectedItemIndex != -1) //공성 아이템
                {
                    heroId = ClassSingleton<SiegePositionChangeManager>.Instance.SelectedItemIndex;
                    type = PositionType.SiegeWeapon;
                }
                // Only the first raycast result is checked. Nothing is sent unless it carries a
                // DirectionFormationButton and something is selected.
                if (hits[0].transform.GetComponent<DirectionFormationButton>() != null && heroId != -1)
                {
                    switch (hits[0].transform.GetComponent<DirectionFormationButton>().dir)
                    {
                        case BattleInfoPvPTerritory.Walldir.eDir1:
                            targetUI.SetFormationDirection((int)Constant.FORMATION_DIR.MONSTER_DIR_TO_LOW, heroId, type);
                            break;
                        case BattleInfoPvPTerritory.Walldir.eDir3:
                            targetUI.SetFormationDirection((int)Constant.FORMATION_DIR.MONSTER_DIR_TO_HIGH, heroId, type);
                            break;
                        case BattleInfoPvPTerritory.Walldir.eDir7:
                            targetUI.SetFormationDirection((int)Constant.FORMATION_DIR.MONSTER_DIR_TO_LEFT, heroId, type);
                            break;
                        case BattleInfoPvPTerritory.Walldir.eDir9:
                            targetUI.SetFormationDirection((int)Constant.FORMATION_DIR.MONSTER_DIR_TO_RIGHT, heroId, type);
                            break;
                    }
                }
                // Any hit on the Flag layer clears the hero selection and switches highlights off
                // through the manager's delegate, even when no direction was applied.
                ClassSingleton<HeroPositionChangeManager>.Instance.SelectedDeckIndex = -1;
                ClassSingleton<HeroPositionChangeManager>.Instance.FuncToggleSelectable(false);
            }
        }
        if (Input.touchCount >= 1 && UICamera.hoveredObject != null)
        {
            return;
        }
    }

    public void SetActiveDirPrefab(int dir, bool active)
    {
        // The current direction's arrow is hidden and the other three are shown; for
        // MONSTER_DIR_TO_LEFT, Dir7 hides while Dir1, Dir3 and Dir9 show. Any other value changes
        // nothing.
        switch (dir)
        {
            case (int)Constant.FORMATION_DIR.MONSTER_DIR_TO_LOW:
                _PrefabDir1.SetActive(false);
                _PrefabDir3.SetActive(true);
                _PrefabDir7.SetActive(true);
                _PrefabDir9.SetActive(true);
                break;
            case (int)Constant.FORMATION_DIR.MONSTER_DIR_TO_HIGH:
                _PrefabDir3.SetActive(false);
                _PrefabDir1.SetActive(true);
                _PrefabDir7.SetActive(true);
                _PrefabDir9.SetActive(true);
                break;
            case (int)Constant.FORMATION_DIR.MONSTER_DIR_TO_LEFT:
                _PrefabDir7.SetActive(false);
                _PrefabDir1.SetActive(true);
                _PrefabDir3.SetActive(true);
                _PrefabDir9.SetActive(true);
                break;
            case (int)Constant.FORMATION_DIR.MONSTER_DIR_TO_RIGHT:
                _PrefabDir9.SetActive(false);
                _PrefabDir1.SetActive(true);
                _PrefabDir3.SetActive(true);
                _PrefabDir7.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 터치가 UI에 떨어졌는지
    /// </summary>
    bool CheckUITouch()
    {
        // Casts one ray per active touch from the camera that renders the UI layer and returns
        // true on the first hit. Without such a camera it returns false.
        int layermask = 1 << LayerMask.NameToLayer("UI");

        // This local named UICamera hides NGUI's UICamera type inside the method.
        Camera UICamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        if (UICamera == null)
            return false;

        Touch[] Touches = Input.touches;

        for (int i = 0; i < Touches.Length; i++)
        {
            RaycastHit[] hits = Physics.RaycastAll(UICamera.ScreenPointToRay(Touches[i].position), Mathf.Infinity, layermask);
            if (hits.Length > 0)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// 마우스가 UI에 눌렸는지
    /// </summary>
    bool CheckUIhit()
    {
        // Same test as CheckUITouch, but for the mouse position only.
        int layermask = 1 << LayerMask.NameToLayer("UI");

        Camera UICamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        if (UICamera == null)
            return false;
        
        RaycastHit[] hits = Physics.RaycastAll(UICamera.ScreenPointToRay(Input.mousePosition), Mathf.Infinity, layermask);
        if (hits.Length > 0)
        {
            return true;
        }

        return false;
    }
}
