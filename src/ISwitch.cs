/// <summary>
/// Switch contract: ask whether it is on now, turn it on or off, or call PermoDeath.
/// </summary>
public interface ISwitch
{
    bool IsOnNow();

	void On();

	void Off();

    void PermoDeath();
}
