/*
 * Shared base for controls that show text: OnValidate and printt both use a Text on the object
 * itself or, failing that, on a child named Text. The sketch can replace the shown string by
 * sending work_print followed by one line. That line is ignored while the lab is not readable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniLab {
	public class TextControl : Control {
		
		public string text;
		public FontStyle fontStyle;
		public int fontSize=14;
		public DirectionLCR alignment=DirectionLCR.center;
		public Color textColor;
		
		public override void GenerateMyCodes (Target tg) {
			// Adds a print example ahead of the base setFront, setRear, disable and enable lines.
			tg.codes+=path+".print(str);\r\n\r\n";
			base.GenerateMyCodes(tg);
		}
		
		public override void OnValidate () {
			GetComponent<CanvasRenderer>().hideFlags=HideFlags.NotEditable;
			
			Text tx=GetComponent<Text>();
			if(tx==null) {
				tx=transform.Find("Text").GetComponent<Text>();
			}
			SetTextComponent(tx, text, fontStyle, fontSize, alignment, textColor);
			base.OnValidate();
		}
		
		public override void Read (int work) {
			string line;
			switch (work) {
			case work_print:
				line=ReadLine();
				if(line!=null) printt(line);
				break;
			default:
				base.Read(work);
				break;
			}
		}
		
		public void printt (string str) {
			
			if(!MiniLab.lab.readable) return;
			
			Text tx=GetComponent<Text>();
			if(tx==null) {
				tx=transform.Find("Text").GetComponent<Text>();
			}
			tx.text=str;
		}

	}
}
