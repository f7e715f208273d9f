/*
 * Drives the level-select screen. Awake sums the stars from the saved Win entries into TotalStars
 * and hooks up the arrow buttons. The arrows slide between pages in Parts, and only pages 0 and 1
 * are reachable because _maxPart is 1.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// Script attached to lvl selection object.
/// </summary>
public class LevelSelection : MonoBehaviour
{
	public GuiButton ArrowNext = null;
	public GuiButton ArrowBack = null;
	public TextMesh TotalStars = null;
	public Transform[] Parts;

	private int _currentPart = 0;
	private static LevelSelection _instance;

	private readonly int _maxPart = 1;

	public static LevelSelection Instance { get { return _instance; } }

	#region Unity events

	void Awake()
	{
		_instance = this;
		_currentPart = 0;
		//calculate total achived stars
		int result = 0;
		for (int i = 2; i < 30; i++)
		{
			var value = PlayerPrefs.GetString("Win" + i);
			// Stars are read from the last character of each saved string, so a Win5 value ending
			// in 3 adds 3; missing or empty keys add 0.
			result += string.IsNullOrEmpty(value) ? 0 : (int)char.GetNumericValue(value[value.Length - 1]);
		}
		TotalStars.text = result.ToString(CultureInfo.InvariantCulture);
		//subscribe arrows
		ArrowNext.OnClickAction += OnNextArrow;
		ArrowBack.OnClickAction += OnBackArrow;
	}

	void OnDestroy()
	{
		// A destroyed button compares equal to null in Unity, so this check skips buttons that
		// were torn down first.
		if (ArrowNext != null)
			ArrowNext.OnClickAction -= OnNextArrow;
		if (ArrowBack != null)
			ArrowBack.OnClickAction -= OnBackArrow;
	} 

	#endregion

	#region Private methods

	void OnNextArrow()
	{
		if (_currentPart + 1 > _maxPart)
			return;
		// The incoming page is placed off-screen at x=10; then the current page slides to -10 and
		// the new one to the origin, both over three seconds.
		Parts[_currentPart + 1].position = new Vector3(10, 0, 0);
		iTween.MoveTo(Parts[_currentPart].gameObject, new Vector3(-10, 0, 0), 3);
		_currentPart++;
		iTween.MoveTo(Parts[_currentPart].gameObject, Vector3.zero, 3);
	}
	

	void OnBackArrow()
	{
		if (_currentPart - 1 < 0)
			return;
		Parts[_currentPart - 1].position = new Vector3(-10, 0, 0);
		iTween.MoveTo(Parts[_currentPart].gameObject, new Vector3(10, 0, 0), 3);
		_currentPart--;
		iTween.MoveTo(Parts[_currentPart].gameObject, Vector3.zero, 3);
	}

	#endregion
}
