/*
 * Shows a hero list eight to a page and slides each page in one item at a time. ImportData,
 * LeftSetData and RightSetData each fill the items with SetPage, aim their tweens with
 * SetAnimation, disable both arrows and raise bStartAnimation, so the next Update plays one item's
 * tween. EndOneAnimation steps to the neighbouring item and raises the flag again until the page's
 * heroes run out or the run leaves the page. Then it turns item buttons back on and sets each
 * arrow for the current page.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroList : MonoBehaviour
{
    /// <summary>
    /// The animation index runs from 0 to COUNT_PER_PAGE - 1 into listHeroObject, so it needs at
    /// least this many items.
    /// </summary>
    static int COUNT_PER_PAGE = 8;
    /// <summary>
    /// Item i ends at x = i * 140; item 3 lands at 420.
    /// </summary>
    static int nTweenPosDistance = 140;
    static int nLeftHidePos = -1500;
    static int nRightHidePos = 1500;

    int nCurrentPage = 0;

    public List<HeroListItem> listHeroObject = new List<HeroListItem>();
    List<Hero> listHero;

    public UIPanel panelLeftArrow, panelRightArrow;
    public UIButton buttonLeftArrow, buttonRightArrow;

    bool bAnimationRight = false;
    bool bStartAnimation = false;
    int nCurrentAnimationIndex = 0;

    HeroMixEnchantSelectHeroSrlCheck _funcHeroMixEnchantSelectHeroSrlCheck;
    
    public void ImportData(List<Hero> dataList)
    {
        listHero = dataList;
        // Keeps the current page unless the new list is shorter: 17 heroes give a last page of 16
        // / 8 = 2, and none give 0.
        int nLastPage = Mathf.Max(0, (listHero.Count - 1) / COUNT_PER_PAGE);
        if (nCurrentPage > nLastPage)
        {
            nCurrentPage = nLastPage;
        }
        SetEnableControlArrow(false);      
        SetPage(nCurrentPage);
        SetAnimation(true);
        // The first tween plays on the next Update.
        bStartAnimation = true;
    }

    public void Update()
    {
        if (bStartAnimation)
        {
            // One tween per raised flag; EndOneAnimation raises it again for the next item.
            bStartAnimation = false;
            StartOneAnimation();
        }
    }

    public void LeftSetData()
    {
        if (nCurrentPage == 0)
        {
            return;
        }
        nCurrentPage--;
        SetPage(nCurrentPage);
        // Going back slides in from the left, starting with the last item.
        SetAnimation(false);
        bStartAnimation = true;

        SetEnableControlArrow(false);
    }

    public void RightSetData()
    {
        // Stops when the next page's first slot is past the list. With 10 heroes, page 0 checks
        // index 8 and may advance, while page 1 checks 16 and stops.
        if (nCurrentPage * COUNT_PER_PAGE + COUNT_PER_PAGE >= listHero.Count)
        {
            return;
        }
        nCurrentPage++;
        SetPage(nCurrentPage);
        SetAnimation(true);
        bStartAnimation = true;

        SetEnableControlArrow(false);
    }

    public void SetEnableControlLeftArrow( bool enable )
    {
        // Off means half alpha and a disabled button.
        if ( enable )
        {
            panelLeftArrow.alpha = 1;
            buttonLeftArrow.isEnabled = true;
        }
        else
        {
            panelLeftArrow.alpha = 0.5f;
            buttonLeftArrow.isEnabled = false;
        }
    }

    public void SetEnableControlRightArrow( bool enable )
    {
        if ( enable )
        {
            panelRightArrow.alpha = 1;
            buttonRightArrow.isEnabled = true;
        }
        else
        {
            panelRightArrow.alpha = 0.5f;
            buttonRightArrow.isEnabled = false;
        }
    }

    public void SetEnableControlArrow( bool enable )
    {
        SetEnableControlLeftArrow(enable);
        SetEnableControlRightArrow(enable);
    }


    public void SetPage(int nPage)
    {
        int nMaxPage = listHero.Count / COUNT_PER_PAGE;
        if (nMaxPage < nPage)
        {
            return;
        }

        int nStartIndex = nPage * COUNT_PER_PAGE;
        for (int i = 0; i < listHeroObject.Count; i++)
        {
            HeroListItem heroListItem = listHeroObject[i];
            // Items past the list end get null data and their own position as index; filled items
            // get their index in the whole list.
            if (nCurrentPage * COUNT_PER_PAGE + i >= listHero.Count)
            {
                // 빈 아이템 
                heroListItem.ImportData(i, null);
            }
            else
            {
                heroListItem.ImportData(nStartIndex + i, listHero[nStartIndex + i]);
                heroListItem.FuncHeroMixEnchantSelectHeroSrlCheck = _funcHeroMixEnchantSelectHeroSrlCheck;
                // Buttons stay off until EndOneAnimation finishes the page.
                heroListItem.SwitchCollideEnable( false );
            }
        }
    }

    public void SetAnimation(bool bIsRight)
    {
        bAnimationRight = bIsRight;

        // Every tween runs 0.1 seconds from the hidden side to its slot, and each item is snapped
        // to its start so it stays hidden until its turn; only x is set.
        for (int i = 0; i < listHeroObject.Count; i++)
        {
            TweenPosition tp = listHeroObject[i].gameObject.GetComponent<TweenPosition>();
            if (tp == null)
            {
                continue;
            }

            tp.duration = 0.1f;
            tp.to.x = i * nTweenPosDistance;
            if (bIsRight)
            {
                tp.from.x = nRightHidePos;
            }
            else
            {
                tp.from.x = nLeftHidePos;
            }

            tp.ResetToBeginning();

            listHeroObject[i].gameObject.transform.localPosition = tp.from;
        }

        // Rightward runs start at item 0, leftward runs at item 7.
        if (bAnimationRight)
        {
            nCurrentAnimationIndex = 0;
        }
        else
        {
            nCurrentAnimationIndex = COUNT_PER_PAGE - 1;
        }
    }

    public void StartOneAnimation()
    {
        TweenPosition tp = listHeroObject[nCurrentAnimationIndex].gameObject.GetComponent<TweenPosition>();
        tp.PlayForward();
    }

    public void EndOneAnimation()
    {
        if (bAnimationRight)
        {
            nCurrentAnimationIndex++;
        }
        else
        {
            nCurrentAnimationIndex--;
        }

        // Inside the page, the run stops at the first index with no hero, or else queues the next
        // tween. With 3 heroes on page 0 going right, index 3 gives 0 * 8 + 3 >= 3 and stops.
        if (nCurrentAnimationIndex < COUNT_PER_PAGE && nCurrentAnimationIndex >= 0)
        {
            if (nCurrentPage * COUNT_PER_PAGE + nCurrentAnimationIndex >= listHero.Count)
            {
                // 끝에있을때.
                SwitchCollideEnable( true );
                // At the list's end the right arrow stays off; the left one is on except on page
                // 0.
                SetEnableControlRightArrow(false);
                if (nCurrentPage <= 0)
                {
                    SetEnableControlLeftArrow(false);
                }
                else
                {
                    SetEnableControlLeftArrow(true);
                }
            }
            else
            {
                bStartAnimation = true;
            }
        }
        else if (nCurrentAnimationIndex <= 0)
        {
            // 모든 아이템이 다 들어간 후.
            SwitchCollideEnable( true );
            // A leftward run has moved past item 0.
            SetEnableControlRightArrow(true);
            if (nCurrentPage <= 0)
            {
                SetEnableControlLeftArrow(false);
            }
            else
            {
                SetEnableControlLeftArrow(true);
            }
        }
        else
        {
            // A rightward run finished all eight items; the right arrow comes on only if another
            // page follows, as with 10 heroes on page 0 where 8 < 10.
            SwitchCollideEnable( true );
            if (nCurrentPage * COUNT_PER_PAGE + COUNT_PER_PAGE >= listHero.Count)
            {
                SetEnableControlRightArrow(false);
            }
            else
            {
                SetEnableControlRightArrow(true);
            }
            if (nCurrentPage <= 0)
            {
                SetEnableControlLeftArrow(false);
            }
            else
            {
                SetEnableControlLeftArrow(true);
            }
        }
    }

    public void SwitchCollideEnable(bool enable)
    {
        for (int i = 0; i < listHeroObject.Count; i++)
        {
            HeroListItem heroListItem = listHeroObject[i];
            heroListItem.SwitchCollideEnable(enable);
        }
    }

    public void ToogleSelectableCircle(bool enable)
    {
        for (int i = 0; i < listHeroObject.Count; i++)
        {
            HeroListItem heroListItem = listHeroObject[i];
            // Null items are skipped.
            if (heroListItem != null)
            {
                heroListItem.ToogleSelectableCircle( enable );
            }
        }
    }

    public void SetFuncHeroMixEnchantSelectHeroSrlCheck( HeroMixEnchantSelectHeroSrlCheck funcHeroMixEnchantSelectHeroSrlCheck )
    {
        // Items receive it on the next SetPage.
        _funcHeroMixEnchantSelectHeroSrlCheck = funcHeroMixEnchantSelectHeroSrlCheck;
    }
}
