/// <summary>
/// Button contract with three parameterless callbacks for press down, cancel and click.
/// </summary>
public interface IButton
{
	void OnDown();

	void OnCancel();

	void OnClick();
}
