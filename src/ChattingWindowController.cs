/*
 * Controls a chat panel that slides sideways, sends typed lines to the chat channel and rebuilds
 * the chat list from the user manager's stored messages. OnClickTrigger starts the tween.
 * OnCompletedMove must be called when the tween ends, because only it clears IsDoing and flips
 * IsOpen, and toggles are ignored until then. InsertChat shows the stored messages in reversed
 * order. It shifts the scroll panel 140 units when the panel has moved from its recorded baseline.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

public class ChattingWindowController : MonoBehaviour {
	public ChatList listChat;
	public UILabel labelChat;
	public UIInput inputChat;

	public TweenPosition tweenPos;

	public UISprite objectArrow;
	public UIPanel panelScroll;

	private bool IsOpen = false;
	private bool IsDoing = false;

	private float fStartXPos;
	private float fToXPos;

	private int nPosY;

	// Use this for initialization
	void Start () {
		this.fStartXPos = this.transform.localPosition.x;
		// The open position is 598 units to the right of the start.
		this.fToXPos = this.fStartXPos + 600f - 2f;
		this.tweenPos.from.x = this.fStartXPos;
		this.tweenPos.to.x = this.fToXPos;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnClickEnter() {
		if(string.IsNullOrEmpty(labelChat.text)) {
			return;
		}
		OutPacket packet = new OutPacket(PacketProtocol.ECLIENTINTER.CI_ChatToChannel);
		packet.EncodeStr(inputChat.value);
		MonoSingleton<DRAMERIXNetworkManager>.UniqueInstance.SendPacket(packet);
		inputChat.value = null;
	}

	public void OnClickTrigger() {
		if(this.IsDoing) {
			return;
		}
		IsDoing = true;
		if(IsOpen == false) {
			this.tweenPos.PlayForward();
		} else {
			this.tweenPos.PlayReverse();
		}
	}

	public void OnCompletedMove() {
		this.IsDoing = false;
		if(this.IsOpen == false) {
			this.objectArrow.flip = UIBasicSprite.Flip.Horizontally;
		} else {
			this.objectArrow.flip = UIBasicSprite.Flip.Nothing;
		}
		// The arrow is chosen from the state before the move, and only then does the flag flip.
		this.IsOpen = !this.IsOpen;
	}

	public void InsertChat() {
		Vector3 pos = this.panelScroll.cachedTransform.localPosition;
		
		// The panel's y position is recorded as the baseline only when the stored list holds
		// exactly two messages.
		if(GSingleton<UserManager>.UniqueInstance.listChat.Count == 2) {
			this.nPosY = (int)pos.y;
		}

		Vector2 clipOffset = this.panelScroll.clipOffset;

		List<ChatData> listDatas = new List<ChatData>();			
		for(int i = 0; i < GSingleton<UserManager>.UniqueInstance.listChat.Count; ++i) {
			listDatas.Add(GSingleton<UserManager>.UniqueInstance.listChat[i]);
		}
		// Only the copy is reversed, so the user manager's list keeps its order.
		listDatas.Reverse();
		this.listChat.SaveChildLocalPos();
		this.listChat.SetData(listDatas);

		int tempY = (int)pos.y;
		// The correction runs only when the panel is off the baseline and not at zero. Items
		// return to their saved positions, the panel moves up 140 and the clip offset moves down
		// 140.
		if(tempY != this.nPosY && tempY != 0) {
			this.listChat.SetSavedPos();
			pos.y = pos.y + 140;
			this.panelScroll.cachedTransform.localPosition = pos;
			clipOffset.y = clipOffset.y - 140;
			this.panelScroll.clipOffset = clipOffset;
			this.listChat.WrapContent(true);
		}	
	}

	public void InsertChat(ChatData chatData) {
	}
}
