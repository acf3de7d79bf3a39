/*
 * Holds the crystal balance and saves it to PlayerPrefs on every change. Once the start-value flag
 * key exists, each change raises OnCustomCurrencyChange and plays a sound. The starting grant is
 * made on first load and guarded by that flag key, so it is paid once per saved data.
 */
using UnityEngine;
using Pet;

namespace Pet {
	public class CustomCurrencyData : MonoBehaviour
	{
		/// <summary>
		/// The second argument lets listeners choose whether to play effects;
		/// CustomCurrencyLabelUpdater only plays its scale tween when it is true.
		/// </summary>
		public delegate void CustomCurrencyChangeEvent (int value, bool isAddAchievement = true);
		public static event CustomCurrencyChangeEvent OnCustomCurrencyChange;

		[System.NonSerialized]
		public static CustomCurrencyData Instance;

		[Header("Main Settings")]
		public bool dntDestroyOnLoad = false;
		public bool useStartValue = false;
		public int startValue;
		
		[Header("Audio Settings")]
		public AudioClip getCCSound;

		private AudioSource aSource;
		
		[Header("Runtime Values")]
		public int currentValue;

		private string startValueEarnPrefKey = "StartValueEarn";

		public int videoRewardAmount = 100;

		private string currentValuePrefKey = "CustomCurrencyValue";

		private void Awake()
		{
			InitAwake ();
		}

		private void InitAwake() {

			if (Application.isPlaying) {

				// With dntDestroyOnLoad set, a later copy destroys itself and the first stays
				// Instance; otherwise every Awake overwrites Instance.
				if (dntDestroyOnLoad) {

					DontDestroyOnLoad (gameObject);
					if (Instance)
						Destroy (gameObject);
					else
						Instance = this;
				} else {

					Instance = this;
				}
			}

			InitAudioSource ();

			LoadCurrency ();
		}

		public void AddCustomCurrency(int value, bool isAddAchievement = true) {

			currentValue += value;

			SaveCurrency ();

			// The flag key is only written in LoadCurrency, after its AddCustomCurrency call, so
			// the starting grant itself raises no event and plays no sound.
			if (PlayerPrefs.HasKey (startValueEarnPrefKey)) {

				if (OnCustomCurrencyChange != null)
					OnCustomCurrencyChange (currentValue, isAddAchievement);

				PlaySound (getCCSound);
			}
		}

		public void AddCustomCurrency_ButAnotherSound(AudioClip _clip, int value, bool isAddAchievement = true) {
            // The default sound is swapped out only for this one call and restored afterwards.
            AudioClip _mainClip = getCCSound;
            getCCSound = _clip;
            AddCustomCurrency(value, isAddAchievement);
            getCCSound = _mainClip;
        }

		private void SaveCurrency() {

			PlayerPrefs.SetInt (currentValuePrefKey, currentValue);
			PlayerPrefs.Save ();
		}

		private void LoadCurrency() {

			currentValue = PlayerPrefs.GetInt (currentValuePrefKey, 0);

			// Example: startValue 200 with no saved balance gives 0 + 200 = 200, which is saved
			// before the flag is set.
			if (useStartValue && !PlayerPrefs.HasKey (startValueEarnPrefKey)) {

				AddCustomCurrency (startValue);

				PlayerPrefs.SetInt (startValueEarnPrefKey, 1);
			}
		}

		#region API

		// Rewarded Video Ad API

		public void GetVideoReward()
		{
			// Adds videoRewardAmount, 100 by default.
			AddCustomCurrency (videoRewardAmount);
		}

		public void GetNoMoneyReward() {
		}

		#endregion

		#region Audio Manager

		private void InitAudioSource() {

			aSource = gameObject.AddComponent<AudioSource>();
			// A spatialBlend of 0 makes the sound fully 2D, so its volume does not depend on
			// position.
			aSource.spatialBlend = 0;
		}

		public void PlaySound(AudioClip clip) {

			aSource.PlayOneShot(clip);
		}

		#endregion
	}

}
