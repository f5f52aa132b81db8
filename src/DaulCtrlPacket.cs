/// <summary>
/// Contract for a duel-control packet that carries out its own handling when WorkPacket is called.
/// </summary>
public interface DaulCtrlPacket
{
	void WorkPacket();
}
