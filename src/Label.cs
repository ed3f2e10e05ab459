/*
 * Static text control whose layout is saved with its text and font settings, and which is declared
 * in the generated sketch as a TextPanel with id+1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace MiniLab {
	public class Label : TextControl, ControlFace {

		public override void SetID () {
			base.SetID();
		}

		public override void SaveBench (StreamWriter writer) {
			BenchWriteGo(writer, "label");

			writer.Write("        label=tr.GetComponent<Label>();\r\n");

			BenchWriteText(writer, "label", text, fontStyle, fontSize, alignment, textColor);

			writer.Write("        label.OnValidate();\r\n");
		}

		public override void GenerateCodes (string path) {
			base.GenerateCodes(path);
		}
		
		public override void GenerateMyCodes (Target tg) {
			MiniLab.lab.bench.tg.codes+="TextPanel "+path+"("+(id+1)+");\r\n";
			
			base.GenerateMyCodes(tg);
		}

		public override void OnValidate () {
			// Locks the Text component in the inspector; TextControl then applies the text fields
			// to it.
			GetComponent<Text>().hideFlags=HideFlags.NotEditable;
			
			base.OnValidate();
		}
	}
}
