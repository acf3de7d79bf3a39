/*
 * Singleton set in Awake. Each Open method turns screen objects on or off: OpenGame swaps the menu
 * for the game, OpenMenu hides the game and final screens, and OpenFinal shows the final screen
 * and keeps the game under it only if asked. The other methods write values to labels, redo the
 * grid layouts, or move the colour marker.
 */
using UnityEngine;

/// <summary>
/// Switches the menu, game and final screens and keeps the shared labels, bars and grids up to date.
/// </summary>
public class UIManager : MonoBehaviour {

	public static UIManager Instance;

	[Header("Screens")]
	public GameObject menuScreen;
	public GameObject gameScreen;
	public GameObject finalScreen;
	public GameObject findingScreen;
	public GameObject levelupScreen;
	public GameObject loadingScreen;
	public GameObject homeConfirmation;
	public GameObject tipConfirmation;

	[Header("Player")]
	public UI2DSprite playerAvatar;
	public UILabel hintsLabel;
	public UI2DSprite expBar;
	public UILabel expLabel;
	public UILabel bonusPointsLabel;

	[Header("Grids")]
	public UIGrid colorGrid;
	public UIGrid recordsGrid;
	public UIGrid[] avatarGrids;
	public Transform colorSelection;

	void Awake(){
		Instance = this;
	}

	public void OpenGame(){
		menuScreen.SetActive(false);
		gameScreen.SetActive(true);
	}

	public void OpenMenu(){
		gameScreen.SetActive(false);
		finalScreen.SetActive(false);
		menuScreen.SetActive(true);
	}

	public void OpenFinal(bool keepGame){
		finalScreen.SetActive(true);
		// With keepGame false, the game screen is hidden behind the final screen.
		gameScreen.SetActive(keepGame);
	}

	public void UpdateHints(int hints){
		hintsLabel.text = hints.ToString();
	}

	public void SetLevel(int level, float exp, float expToLevel){
		// Example: exp 30 of 120 fills a quarter of the bar and shows "30/120". The casts drop
		// fractions, so 29.9 shows as 29.
		expBar.fillAmount = exp / expToLevel;
		expLabel.text = (int)exp + "/" + (int)expToLevel;
	}

	public void ShowBonusPoints(int points){
		bonusPointsLabel.text = "+" + points;
	}

	public void ResetColorGrid(){
		// Run after the colour items change so that they are laid out again.
		colorGrid.Reposition();
	}

	public void ResetRecords(){
		recordsGrid.Reposition();
	}

	public void ResetAvatarGrids(){
		for (int i = 0; i < avatarGrids.Length; i++) {
			avatarGrids[i].Reposition();
		}
	}

	public void ChooseColor(Transform colorItem){
		// The one selection marker is moved under the chosen colour and centred on it.
		colorSelection.SetParent(colorItem);
		colorSelection.localPosition = Vector3.zero;
	}
}
