/*
 * Holds product information on a canvas whose id and licensed fields can only be set through
 * SetReadOnly. Each OnValidate writes the stored copies back, so inspector edits are undone. Three
 * booleans act as buttons that open a fixed web page, the manual, or the examples folder under
 * productFolder, and each is cleared after use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniLab {
	public class Info : MonoBehaviour {
		
		public string productFolder;
		public bool licensed;
		private bool licensedPrivate;
		public string id;
		private string idPrivate;
		public bool GoProductSite;
		public bool OpenManual;
		public bool ArduinoExamples;
		
		public void SetReadOnly () {
			licensedPrivate=licensed;
			idPrivate=id;
		}
		
		void OnValidate () {
			// Until SetReadOnly runs, the stored copies are null and false.
			id=idPrivate;
			licensed=licensedPrivate;
			if(GoProductSite) {
				GoProductSite=false;
				Application.OpenURL("http://product-site.example");
			}
			if(OpenManual) {
				OpenManual=false;
				Application.OpenURL(productFolder+"/manual.htm");
			}
			if(ArduinoExamples) {
				ArduinoExamples=false;
				Application.OpenURL(productFolder+"/arduino");
			}
			
			GetComponent<RectTransform>().hideFlags=HideFlags.NotEditable;
			GetComponent<Canvas>().hideFlags=HideFlags.NotEditable;
			GetComponent<CanvasScaler>().hideFlags=HideFlags.NotEditable;
			GetComponent<GraphicRaycaster>().hideFlags=HideFlags.NotEditable;
			transform.Find("Panel").gameObject.hideFlags=HideFlags.HideInHierarchy;
		}

		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
		}


	}
}
