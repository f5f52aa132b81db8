/*
 * Validates the typed character name and, if it passes, asks the server to create the character.
 * The checks run in order: any space, then length, then the prohibited_words table. The first
 * failure shows a message popup, clears the input and stops. A passing name is sent as a string in
 * a CI_NewChar packet, and the loading popup opens only when SendPacket reports success.
 */
using UnityEngine;

public class CreateCharacter : MonoBehaviour
{
    [SerializeField]
    UILabel _nameInputLabel;

    public void ClickCreateCharacterBtn()
    {
        // A space anywhere, whether leading, inside or trailing, rejects the name.
        if (_nameInputLabel.text.Contains(" ") == true)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.DO_NOT_EMPTY_STRING);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            _nameInputLabel.text = string.Empty;
            return;
        }

        // Accepted lengths are 2 to 16 characters. For example, 1 fails, 16 passes and 17 fails.
        if (_nameInputLabel.text.Length < 2 || _nameInputLabel.text.Length >= 17)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.SHOW_STRING_SIZE_MESSAGE);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            _nameInputLabel.text = string.Empty;
            return;
        }

        CSVData prohibitedWordData = CSVDataManager.Instance.GetData("prohibited_words");
        bool isBanWord = false;
        string checkName = _nameInputLabel.text;
        // Scans rows 1 through Count. A name containing any listed word as a case-sensitive
        // substring is rejected.
        for (int i = 1; i <= prohibitedWordData.Count; ++i)
        {
            if (checkName.Contains(prohibitedWordData.GetStringValue(i, "NAME")) == true)
            {
                isBanWord = true;
                break;
            }
        }

        if (isBanWord == true)
        {
            MessagePopupWindowParam param = new MessagePopupWindowParam();
            param.Text = ServiceText.GetSerivceText(ServiceText.eTextID.DO_ONT_BAN_WORD_STRING);
            LimitedSingleton<UIManager>.Instance.OpenPopupWindow(PopupUIWindow.MESSAGE, param);
            _nameInputLabel.text = string.Empty;
            return;
        }

        NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_NewChar);
        outPacket.EncodeStr(_nameInputLabel.text);
        // If the send is refused, no loading popup appears and the name stays in the input.
        if (DRAMERIXNetworkManager.UniqueInstance.SendPacket(outPacket) == true)
        {
            LimitedSingleton<UIManager>.Instance.OpenLoadingPopup();
        }
    }
}
