/*
 * Frames its child controls with a border and a background. It passes id assignment, layout saving
 * and code generation on to the children that carry ControlFace, so nested groups recurse.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace MiniLab {
	public class Group : Control, ControlFace {

		public int borderThickness=2;
		public Color color;
		public Color borderColor;
		
		public override void SetID () {
			base.SetID();
			
			foreach(Transform ch in transform) {
				ControlFace cf=ch.GetComponent<ControlFace>();
				if(cf!=null) cf.SetID();
			}
		}
		
		public override void SaveBench (StreamWriter writer) {
			BenchWriteGo(writer, "group");
			
			writer.Write("        group=tr.GetComponent<Group>();\r\n"+
						 "        group.color=new Color("+ColorToString(color)+");\r\n"+
						 "        group.borderColor=new Color("+ColorToString(borderColor)+");\r\n"+
						 "        group.borderThickness="+borderThickness+";\r\n"+
						 "        group.OnValidate();\r\n");

			foreach(Transform ch in transform) {
				ControlFace cf=ch.GetComponent<ControlFace>();
				if(cf!=null) {
					cf.SaveBench(writer);
					// Steps the generated cursor back to the group after each child.
					writer.Write("       tr=tr.parent;\r\n");
				}
			}
		}
		
		public override void GenerateMyCodes (Target tg) {
			MiniLab.lab.bench.tg.codes+="Group "+path+"("+(id+1)+");\r\n";
			
			base.GenerateMyCodes(tg);
		}
		
		public override void GenerateCodes (string path) {
			base.GenerateCodes(path);
			
			foreach(Transform ch in transform) {
				ControlFace cf=ch.GetComponent<ControlFace>();
				if(cf!=null) {
					cf.GenerateCodes(this.path);
				}
			}
		}
		
		public override void OnValidate () {
			GetComponent<CanvasRenderer>().hideFlags=HideFlags.NotEditable;
			GetComponent<Image>().hideFlags=HideFlags.NotEditable;

			GetComponent<Image>().color=borderColor;

			Transform tr=transform.Find("backgroundOfGroup");
			// With thickness 2 the background gets offsetMin (2, 2) and offsetMax (-2, -2). That
			// leaves a 2-unit strip of the group's own Image, in borderColor, around it.
			SetRectTransformMargin(tr, borderThickness);
			tr.GetComponent<Image>().color=color;
			tr.SetAsFirstSibling();

			base.OnValidate();
		}

		void Update () {
			// UI draws siblings in order, so keeping the background first keeps it behind the
			// children, even after a child's setRear moves that child to the front of the list.
			transform.Find("backgroundOfGroup").SetAsFirstSibling();
		}
	}
}
