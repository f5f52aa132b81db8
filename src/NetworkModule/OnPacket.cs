namespace NetworkModule
{
	/// <summary>
	/// 받은 패킷을 처리하는 핸들러. 리플레이용 패킷과 전투 서버 연결 여부가 함께 온다.
	/// </summary>
	public delegate void OnPacket(InPacket iPacket, InPacket iPacketForReplay, bool bIsBattle);
}
