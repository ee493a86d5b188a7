/*
 * Shows the window header and opens two external web pages in the system browser. Start sets the
 * header text with a close callback on this object's Window, and each button handler reads its
 * address from MasterDefineModel by key.
 */
using UnityEngine;

using LANLEDOR.TransitionSystem;
using UnityEngine.Events;
using Revolve.Models;
using UnityEngine.UI;
using Revolve.Network.WebAPI;
using Assets.Revolve.Scripts.Network.WebAPI.Models.ResponseParameters;
using Assets.Revolve.Scripts.Network.WebAPI;
using Revolve;
using Assets.Revolve.Scripts.Utility.Prefab;

public class OfficialSiteDataController : MonoBehaviour
{
	[SerializeField]
	private PrefabLoader windowHeader;


	// Use this for initialization
	private void Start()
	{
		var headerScript = windowHeader.GetScript<WindowHeaderManager>();
		var window = gameObject.GetComponent<Window>();
		headerScript.SetHeaderText("公式サイト/wiki", () => window.asyncCloseWindow());
	}

	public void OnOfficialWebsite()
	{
		// The address comes from master define data rather than code, so it can change without a
		// build; the key spelling must match the master data exactly.
		var url = MasterDefineModel.GetDefineData("offical_web_site");

		Application.OpenURL(url);
	}

	public void OnOfficialWikiWebsite()
	{
		var url = MasterDefineModel.GetDefineData("offical_wiki_web_site");

		Application.OpenURL(url);
	}

}
