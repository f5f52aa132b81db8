/*
 * Tracks whether automatic battle is on and keeps the auto button, the saved preference and the
 * server in step. ClickAuto flips the flag, sends it to the server through SendAutoPacket and
 * tells BattleUI. SetAutoButton applies a given state without sending anything, swapping sprites,
 * the effect object and the pulse tween. Both paths store the flag under the "BattleAuto"
 * PlayerPrefs key as 1 or 0.
 */
using UnityEngine;

public class BattleUI_AutoController : MonoBehaviour {

    public BattleUI _battleUI;

    /// <summary>
    /// Current auto state, read through IsActive and written by SendAutoPacket, SetAutoButton and
    /// ClickAuto.
    /// </summary>
    public bool _bActive;

    public UISprite _spriteUserAuto;
    public UIButton _spriteAutoButton;
    public UISprite _spriteAutoText;
    public TweenScale _tweenButtonScale;

    public GameObject _objectEffect;

	void Start () {
	
	}
	
	void Update () {
	
	}

    public bool IsActive()
    {
        return _bActive;
    }

    public void SetButtonActive(bool bOn)
    {
        _spriteAutoButton.isEnabled = bOn;
    }

    public void SetOppositeAuto(bool bFlag)
    {
        NGUITools.SetActive(_spriteUserAuto.gameObject, bFlag);
    }

    public void SetAutoButtonActive(bool bFlag)
    {
        NGUITools.SetActive(_spriteAutoButton.gameObject, bFlag);
    }

    public void SendAutoPacket(bool bOn)
    {
        _bActive = bOn;
        // Saved before the packet is built, so the stored preference does not depend on how the
        // send turns out.
        PlayerPrefs.SetInt("BattleAuto", _bActive ? 1 : 0);
        PlayerPrefs.Save();

        CBattleInfoManager pInfoManager = UserManager.UniqueInstance.BattleInfoManager;

        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_BattleAutoRequest);
        // The payload is a single byte: 1 for on, 0 for off.
        byte bAuto = 0;
        if (bOn == true)
            bAuto = 1;
        else
            bAuto = 0;

        outPacket.Encode1(bAuto);

        DRAMERIXNetworkManager.UniqueInstance.SendPacket(outPacket);
    }

    public void SetAutoButton(bool bFlag)
    {
        _bActive = bFlag;

        _battleUI.AutoUI(_bActive);

        NGUITools.SetActive( _objectEffect, bFlag );

        if (bFlag)
        {
            _spriteAutoButton.normalSprite = "Btn_AUTO_on";
            _spriteAutoText.spriteName = "txt_auto";
            // PlayForward with PingPong keeps the button pulsing while auto is on. The off branch
            // plays back once and stops.
            _tweenButtonScale.PlayForward();
            _tweenButtonScale.style = UITweener.Style.PingPong;
        }
        else
        {
            _spriteAutoButton.normalSprite = "Btn_Skill_on";
            _spriteAutoText.spriteName = "txt_auto_off";
            _tweenButtonScale.PlayReverse();
            _tweenButtonScale.style = UITweener.Style.Once;
        }

        PlayerPrefs.SetInt("BattleAuto", _bActive ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void ClickAuto()
    {
        _battleUI.ButtonTouched = true;

        // Only the flag changes here. Sprites, text and effect stay as they were until
        // SetAutoButton is called.
        _bActive = !_bActive;
        SendAutoPacket(_bActive);
        _battleUI.AutoUI(_bActive);
    }
}
