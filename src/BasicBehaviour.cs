using UnityEngine;
using UnityEngine.UI;
using System.Globalization;


namespace MiniLab {
	public class BasicBehaviour : MonoBehaviour {

		/// <summary>
		/// Loads a prefab from Resources under MiniLab/Controls and returns its transform, or null
		/// if nothing loads at that path. Passing false to SetParent keeps the prefab's local
		/// layout instead of its world position.
		/// </summary>
		public static Transform CreateGo (Transform parent, string path) {
			
			GameObject go=Instantiate(Resources.Load("MiniLab/Controls/"+path, typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
			if(go==null) return null;
			if(parent) go.transform.SetParent(parent, false);
			return go.transform;
		}

		/// <summary>
		/// Writes each component with an f suffix so the text can be pasted into generated C# as
		/// float literals, for example "1f, 0.5f, 0f", with a point whatever the culture.
		/// </summary>
		public static string Vector3ToString (Vector3 v) {
			return string.Format(CultureInfo.InvariantCulture, "{0}f, {1}f, {2}f", v.x, v.y, v.z);
		}
		
		public static string Vector2ToString (Vector2 v) {
			return string.Format(CultureInfo.InvariantCulture, "{0}f, {1}f", v.x, v.y);
		}

		public static string QuaternionToString (Quaternion q) {
			return string.Format(CultureInfo.InvariantCulture, "{0}f, {1}f, {2}f, {3}f", q.x, q.y, q.z, q.w);
		}

		public static string ColorToString (Color c) {
			return string.Format(CultureInfo.InvariantCulture, "{0}f, {1}f, {2}f, {3}f", c.r, c.g, c.b, c.a);
		}

		/// <summary>
		/// Escapes backslashes and double quotes so the text can go between the quotes of a string
		/// literal in generated C#.
		/// </summary>
		public static string EscapeText (string text) {
			return text.Replace("\\", "\\\\").Replace("\"", "\\\"");
		}


		/// <summary>
		/// Alignment only sets the horizontal part; vertical alignment is always middle.
		/// </summary>
		public static void SetTextComponent (Text textCompo, FontStyle fontStyle, int fontSize, DirectionLCR alignment, Color textColor) {
			textCompo.fontStyle=fontStyle;
			textCompo.fontSize=fontSize;
			if(alignment==DirectionLCR.left) textCompo.alignment=TextAnchor.MiddleLeft;
			if(alignment==DirectionLCR.center) textCompo.alignment=TextAnchor.MiddleCenter;
			if(alignment==DirectionLCR.right) textCompo.alignment=TextAnchor.MiddleRight;
			textCompo.color=textColor;
		}

		public static void SetTextComponent (Text textCompo, string text, FontStyle fontStyle, int fontSize, DirectionLCR alignment, Color textColor) {
			textCompo.text=text;
			SetTextComponent(textCompo, fontStyle, fontSize, alignment, textColor);
		}

		/// <summary>
		/// Insets the rect by margin on all four sides: 2 gives offsetMin (2,2) and offsetMax
		/// (-2,-2). The cast assumes tr is a RectTransform.
		/// </summary>
		public static void SetRectTransformMargin(Transform tr, int margin) {
			RectTransform rtr=tr as RectTransform;
			rtr.offsetMax=new Vector2(-margin, -margin);
			rtr.offsetMin=new Vector2(+margin, +margin);
		}
	}
}
