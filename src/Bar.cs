/*
 * Drives a bar whose inner Panel is scaled along one axis to show a fraction. It writes itself out
 * in two ways: as C# statements that rebuild the bar, and as a declaration plus a call line for
 * the generated sketch. The serial reader calls Read with a work code, and work_set takes one more
 * line as the fraction and passes it to set. set ignores the value unless the lab is readable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Globalization;

namespace MiniLab {
	public class Bar : Control, ControlFace {
		
		public DirectionHV direction=DirectionHV.vertical;
		public Color color;
		public Color backgroundColor;

		public override void SetID () {
			base.SetID();
		}

		public override void SaveBench (StreamWriter writer) {
			BenchWriteGo(writer, "bar");
			writer.Write(
				"        bar=tr.GetComponent<Bar>();\r\n"+
				"        bar.color=new Color("+ColorToString(color)+");\r\n"+
				"        bar.backgroundColor=new Color("+ColorToString(backgroundColor)+");\r\n"+
				"        bar.direction=DirectionHV."+direction+";\r\n"+
				"        bar.OnValidate();\r\n");
		}
		
		public override void GenerateCodes (string path) {
			base.GenerateCodes(path);
		}
		
		public override void GenerateMyCodes (Target tg) {
			MiniLab.lab.bench.tg.codes+="Bar "+path+"("+(id+1)+");\r\n";
			tg.codes+=path+".set(f01);\r\n\r\n";
			base.GenerateMyCodes(tg);
		}

		public override void OnValidate () {
			GetComponent<Image>().hideFlags=HideFlags.NotEditable;
			GetComponent<CanvasRenderer>().hideFlags=HideFlags.NotEditable;

			transform.Find("Panel").GetComponent<Image>().color=color;
			GetComponent<Image>().color=backgroundColor;
			// Shows the bar half full as an editor preview, so a horizontal bar gets Panel scale
			// (0.5, 1, 1).
			SetBar(0.5f);
			base.OnValidate();
		}

		public override void Read (int work) {
			string line;
			switch (work) {
			case work_set:
				line=ReadLine();
				// Parsed with the invariant culture so "0.75" means three quarters in every
				// locale; a malformed line throws FormatException.
				if(line!=null) set(float.Parse(line, CultureInfo.InvariantCulture));
				break;
			default:
				base.Read(work);
				break;
			}
		}
		
		public void set (float f01) {
			if(!MiniLab.lab.readable) return;
			
			SetBar(f01);
		}
		
		private void SetBar (float f01) {
			Transform tr=transform.Find("Panel");
			// The fraction is not clamped, so 1.5 gives a scale of 1.5 and a negative value
			// mirrors the panel.
			if(direction==DirectionHV.horizontal) tr.localScale=new Vector3(f01, 1, 1);
			if(direction==DirectionHV.vertical) tr.localScale=new Vector3(1, f01, 1);
		}

	}
}
