/*
 * Writes the version as "v" plus RI.VERSION and, when Steam is initialised, greets the user by
 * their Steam persona name.
 */
using UnityEngine;
using TMPro;

namespace ArgonParty.MainMenu
{
	public class BuildInfo : MonoBehaviour
	{
		public TextMeshProUGUI userText;
		public TextMeshProUGUI versionText;

		void Start()
		{
			versionText.text = "v" + RI.VERSION;
			if (SteamManager.Initialized)
			{
				userText.text = "Welcome back " + Steamworks.SteamFriends.GetPersonaName() + ".";
			}
		}
	}
}
