/*
 * Fills one mail row from a MailInfo and sends the row's requests. ImportData keeps the MailInfo
 * in pData, picks the gift-type label's string ID from the present type, and builds the message
 * text. OpenCheckGift and ClickReceive later read pData.nSrl, so ImportData must run before either
 * button is used.
 */
using UnityEngine;

public class MailItem : MonoBehaviour
{
	private MailController pController;
	[SerializeField]
	private UILabel strMessageLabel;
	[SerializeField]
	private UILabel strGiftTypeLabel;
	[SerializeField]
	private MailGiftCheckController pGiftChecker;
	private MailInfo pData;
	public void ImportData(MailInfo data)
	{
		this.pData = data;
		string text = string.Empty;
		string text2 = string.Empty;
		// flag marks the hero and equipment cases, whose message takes the grade text as its first
		// format argument instead of nTextParam[0].
		bool flag = false;
		switch (data.ePresentType)
		{
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_EXP:
			this.strGiftTypeLabel.stringId = 432;
			break;
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_GOLD:
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_FOOD:
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_MANASTONE:
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_GEM:
			this.strGiftTypeLabel.stringId = 420;
			break;
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_HERO:
			flag = true;
			this.strGiftTypeLabel.stringId = 426;
			// A zero btGradeRandom has no rank to convert, so the literal range text is shown
			// instead.
			if (data.btGradeRandom != 0)
			{
				text = Util.GetStringByRankOnlyMark((Constant.COMMON_RANK)data.btGradeRandom);
			}
			else
			{
				text = "E~SS";
			}
			break;
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_EQUIPITEM:
			flag = true;
			this.strGiftTypeLabel.stringId = 428;
			if (data.btGradeRandom != 0)
			{
				text = Util.GetStringByRankOnlyMark((Constant.COMMON_RANK)data.btGradeRandom);
			}
			else
			{
				text = "E~SS";
			}
			break;
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_PIECE:
			this.strGiftTypeLabel.stringId = 433;
			break;
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_RUNE:
			this.strGiftTypeLabel.stringId = 431;
			break;
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_STRUCTURE:
			this.strGiftTypeLabel.stringId = 429;
			break;
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_CONSUME:
			this.strGiftTypeLabel.stringId = 430;
			break;
		case Constant.MAIL_PRESENT_TYPE.MAIL_PRESENT_TYPE_KEY:
			this.strGiftTypeLabel.stringId = 434;
			break;
		}
		// A non-empty strMessage is shown as is; only when it is null or empty is the text looked
		// up by nTextID and formatted. For a hero with a nonzero grade, {0} gets the rank mark
		// from Util and {1} gets nTextParam[1].
		if (string.IsNullOrEmpty(data.strMessage))
		{
			string @string = GSingleton<StringTable>.UniqueInstance.GetString(data.nTextID, false);
			if (!flag)
			{
				@string = string.Format(@string, data.nTextParam[0].ToString(), data.nTextParam[1].ToString());
			}
			else
			{
				@string = string.Format(@string, text, data.nTextParam[1].ToString());
			}
			this.strMessageLabel.text = @string;
		}
		else
		{
			this.strMessageLabel.text = data.strMessage;
		}
	}
	public void OpenCheckGift()
	{
		NGUITools.SetActive(this.pGiftChecker.gameObject, true);
		this.pGiftChecker.Init(this.pData.nSrl);
	}
	public void ClickReceive()
	{
		// The request carries the 8-byte mail serial followed by two 2-byte zeros; the loading
		// popup opens only when SendPacket reports the packet as sent.
		NetworkModule.OutPacket outPacket = new NetworkModule.OutPacket(PacketProtocol.ECLIENTINTER.CI_MailReceiveGiftRequest);
		outPacket.Encode8(this.pData.nSrl);
		outPacket.Encode2(0);
		outPacket.Encode2(0);

		if (MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(outPacket))
		{
			UIManager.Instance.OpenLoadingPopup();
		}
	}
	private void Start()
	{
	}
	private void Update()
	{
	}
}
