using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MiniLab {
	/// <summary>
	/// Holds generated codes: on the Bench the whole sketch, on a control its sample calls.
	/// </summary>
	public class Target : MonoBehaviour {

		public string codes;

		/// <summary>
		/// Saves codes as the sketch &lt;scene&gt;.ino in its own folder, where the board's IDE
		/// opens it.
		/// </summary>
		public void Set () {
			string scene=SceneManager.GetActiveScene().name;
			string folder=Application.dataPath+"/MiniLab/Sketches/"+scene;
			Directory.CreateDirectory(folder);
			File.WriteAllText(folder+"/"+scene+".ino", codes);
		}
	}
}
