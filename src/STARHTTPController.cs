/*
 * Loads and shows groups of satellites chosen by button index. Show records the selection, clears
 * the button highlights, and either shows the group's cached NORAD id list or downloads the
 * group's Url. The coroutine splits the response into trimmed lines, waits out any running parse,
 * then hands the lines and a fresh id list to STARSatelliteData. When STARSatelliteController
 * raises onCreateVisualsDone, the handler unsubscribes, shows the group at selIndex and highlights
 * its button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class STARHTTPController : MonoBehaviour {

	public static STARHTTPController Instance;

	[System.Serializable]
	public class UrlData {
		public string title;
		public string Url;
		public List<string> noradIdList;
	}

	public UrlData[] urlData;

	public TextMesh debugText;
	public ARUI.ARButton[] buttonArray;

	/// <summary>
	/// Last index passed to Show. DownloadTLEData reads this instead of its idx argument, and
	/// OnCreateVisualsDone shows the group it names.
	/// </summary>
	int selIndex;

	void Awake() {
		Instance = this;
	}

	// Update is called once per frame
	void Update () {
	}

	void DownloadTLEData(int idx) {
		string txtUrl = urlData[selIndex].Url;

		// Replaced before the request, so another Show during the download sees an empty list and
		// downloads again.
		urlData[selIndex].noradIdList = new List<string>();

		StartCoroutine(DownloadTLEDataCoroutine(txtUrl, urlData[selIndex].noradIdList));

		STARSatelliteController.Instance.onCreateVisualsDone+=OnCreateVisualsDone;
	}

	IEnumerator DownloadTLEDataCoroutine(string url, List<string> noradIdList) {
		string theurl = url;

		Debug.Log("UnityWebRequest() url="+theurl);

		using (UnityWebRequest www = UnityWebRequest.Get(theurl)) {
			// Request and wait for the desired page.
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError) {
				Debug.Log(www.error);
			} else {
				// CRLF text "A\r\nB" splits into "A" and "\nB"; trimming line feeds and spaces
				// then leaves "A" and "B".
				string[] lines = www.downloadHandler.text.Split('\r');
				if(lines.Length>0) {
					char[] charArray = new char[]{'\n',' '};
					for(int i=0; i<lines.Length; i++) {
						lines[i] = lines[i].Trim(charArray);
					}

					// A parse still running reads tleData and noradIdList, so this one waits for it.
					while(STARSatelliteData.Instance.isParsing) {
						yield return null;
					}
					STARSatelliteData.Instance.tleData = lines;
					// The list of the request, not of selIndex, which another press may have changed.
					STARSatelliteData.Instance.noradIdList = noradIdList;
					STARSatelliteData.Instance.ParseTLEData();
				}

			}
		}
	}

	void OnCreateVisualsDone() {
		STARSatelliteController.Instance.onCreateVisualsDone-=OnCreateVisualsDone;

		ShowSats(selIndex);
	}

	public void DeSelectAllButtons() {
		for(int i=0; i<buttonArray.Length; i++) {
			buttonArray[i].SetDeSelectColor();
		}
	}

	void SelectActiveButton() {
		buttonArray[selIndex].SetSelectColor();
	}

	public void Show(int idx) {
		selIndex = idx;

		DeSelectAllButtons();

		if(urlData[idx].noradIdList==null || urlData[idx].noradIdList.Count==0) {
			DownloadTLEData(idx);
		} else {
			ShowSats(idx);
		}
	}

	void ShowSats(int idx) {
		STARSatelliteController.Instance.HideAll();
		// Ids not found in the parsed dictionary are skipped.
		for(int i=0; i<urlData[idx].noradIdList.Count; i++) {
			string noradId = urlData[idx].noradIdList[i];

			if(STARSatelliteData.Instance.satelliteIdDictionary.ContainsKey(noradId)) {
				Vallero.OrbitTools.Satellite sat = STARSatelliteData.Instance.satelliteIdDictionary[noradId];

				STARSatelliteController.Instance.ShowSatellite(sat);
			}
		}

		SelectActiveButton();
	}
}
