/*
 * Mirrors a toggle between the editor and the sketch. User changes are sent out by Write as the
 * control's id+1 followed by 1 or 0, and a work_set line from the sketch sets the toggle through
 * set. The writeByTarget flag brackets set, so a Write made while the incoming value is applied
 * sends nothing back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace MiniLab {
	public class Check : Control, ControlFace {
		
		public string text;
		public FontStyle fontStyle;
		public int fontSize=14;
		public DirectionLCR alignment=DirectionLCR.center;
		public Color textColor;
		public Color color;
		
		private bool writeByTarget;
		
		public override void SetID () {
			base.SetID();
		}
		
		public override void SaveBench (StreamWriter writer) {
			BenchWriteGo(writer, "check");

			writer.Write("        check=tr.GetComponent<Check>();\r\n"+
						 "        check.color=new Color("+ColorToString(color)+");\r\n");

			BenchWriteText(writer, "check", text, fontStyle, fontSize, alignment, textColor);

			writer.Write("        check.OnValidate();\r\n");
		}

		public override void GenerateCodes (string path) {
			base.GenerateCodes(path);
		}
		
		public override void GenerateMyCodes (Target tg) {
			MiniLab.lab.bench.tg.codes+="Check "+path+"("+(id+1)+");\r\n";
			tg.codes+=path+".set(on);\r\n\r\n";
			base.GenerateMyCodes(tg);
		}

		public override void OnValidate () {
			GetComponent<Toggle>().hideFlags=HideFlags.NotEditable;
			
			transform.Find("Background").GetComponent<Image>().color=color;
			
			Text tx=transform.Find("Label").GetComponent<Text>();
			SetTextComponent(tx, text, fontStyle, fontSize, alignment, textColor);
			base.OnValidate();
		}

		public override void Write () {
			if(writeByTarget) return;
			if(MiniLab.lab==null) return;
			if(MiniLab.lab.sp!=null) {
				// The state is sent only when the id line was accepted.
				if(!SendLine(id+1)) return;
				SendLine(GetComponent<Toggle>().isOn?1:0);
			}
		}

		public override void Read (int work) {
			string line;
			switch (work) {
			case work_set:
				line=ReadLine();
				// Any non-zero integer turns the toggle on, so "2" counts as on and "0" as off;
				// non-integer text throws.
				if(line!=null) set(int.Parse(line)!=0);
				break;
			default:
				base.Read(work);
				break;
			}
		}

		public void set (bool on) {
			// Incoming values are ignored while the lab is not readable.
			if(!MiniLab.lab.readable) return;
			
			writeByTarget=true;
			GetComponent<Toggle>().isOn=on;
			writeByTarget=false;
		}

	}
}
