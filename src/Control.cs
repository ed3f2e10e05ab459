/*
 * Base for every control. It registers an id in the lab's io list, builds its path name for
 * generated code, writes transform data as C# for saved layouts, and turns incoming serial lines
 * into actions. Read() takes one line as a work code and hands it to Read(int); subclasses
 * override that for their own codes and pass the rest on. Codes 0 to 3 show, hide or reorder the
 * object, and other codes are ignored. Reads go through the lab and give null when the lab or the
 * line is missing.
 */
using UnityEngine;
using System.IO;
using System.Globalization;

namespace MiniLab {
	public class Control : BasicBehaviour, ControlFace {
		
		protected const int work_enable=0;
		protected const int work_disable=1;
		protected const int work_setFront=2;
		protected const int work_setRear=3;
		protected const int work_print=4;
		protected const int work_set=5;

		/// <summary>
		/// Zero-based position in MiniLab.lab.io; generated declarations and sent messages use
		/// id+1, so the first control is 1.
		/// </summary>
		protected int id;
		public string path;
		private string pathPrivate;
		protected bool loaded;
		
		public virtual void SetID () {
			id=MiniLab.lab.io.Count;
			MiniLab.lab.io.Add(this);
		}

		public virtual void SaveBench (StreamWriter writer) {
			
		}

		/// <summary>
		/// Emits text that creates the prefab named by the path argument under tr and moves tr to
		/// it. It then restores the object's name, transform and rect, with every number written in
		/// the invariant culture.
		/// </summary>
		protected void BenchWriteGo (StreamWriter writer, string path) {
			RectTransform rtr=transform as RectTransform;
			writer.Write("        tr=CreateGo(tr, \""+path+"\");\r\n"+
				"        tr.name=\""+name+"\";\r\n"+
				"        tr.localPosition=new Vector3("+Vector3ToString(transform.localPosition)+");\r\n"+
				"        tr.localRotation=new Quaternion("+QuaternionToString(transform.localRotation)+");\r\n"+
				"        tr.localScale=new Vector3("+Vector3ToString(transform.localScale)+");\r\n"+
				"        rtr=tr as RectTransform;\r\n"+
				"        rtr.pivot=new Vector2("+Vector2ToString(rtr.pivot)+");\r\n"+
				"        rtr.offsetMax=new Vector2("+Vector2ToString(rtr.offsetMax)+");\r\n"+
				"        rtr.offsetMin=new Vector2("+Vector2ToString(rtr.offsetMin)+");\r\n"+
				"        rtr.anchorMax=new Vector2("+Vector2ToString(rtr.anchorMax)+");\r\n"+
				"        rtr.anchorMin=new Vector2("+Vector2ToString(rtr.anchorMin)+");\r\n");
		}
		
		protected void BenchWriteText (StreamWriter writer, string name, FontStyle fontStyle, int fontSize, DirectionLCR alignment, Color textColor) {
			writer.Write("        "+name+".fontStyle=FontStyle."+fontStyle+";\r\n"+
						 "        "+name+".fontSize="+fontSize+";\r\n"+
						 "        "+name+".alignment=DirectionLCR."+alignment+";\r\n"+
						 "        "+name+".textColor=new Color("+ColorToString(textColor)+");\r\n");
		}

		protected void BenchWriteText (StreamWriter writer, string name, string text, FontStyle fontStyle, int fontSize, DirectionLCR alignment, Color textColor) {
			writer.Write("        "+name+".text=\""+EscapeText(text)+"\";\r\n");
			BenchWriteText(writer, name, fontStyle, fontSize, alignment, textColor);
		}
		
		public virtual void GenerateMyCodes (Target tg) {
			tg.codes+=path+".setFront();\r\n"+
					  path+".setRear();\r\n"+
					  path+".disable();\r\n"+
					  path+".enable();\r\n";
		}
		
		/// <summary>
		/// A top-level control gets its own name as path, while a nested one gets the parent path,
		/// an underscore and its name, so "lbl" in group "g1" becomes "g1_lbl". The Target's codes
		/// are cleared before the control appends its snippet.
		/// </summary>
		public virtual void GenerateCodes (string path) {
			if(path==null) path=name;
			else {
				path+="_";
				path+=name;
			}
			pathPrivate=path;
			this.path=path;
			
			Target tg=GetComponent<Target>();
			if(tg!=null) {
				tg.codes="";
				GetComponent<ControlFace>().GenerateMyCodes(tg);
			}
		}

		/// <summary>
		/// The first call stores path and later calls restore it, so inspector edits to path are
		/// undone and only GenerateCodes changes it. Child objects without ControlFace are hidden
		/// from the hierarchy, while nested controls stay visible.
		/// </summary>
		public virtual void OnValidate () {
			if(loaded) path=pathPrivate;
			else {
				pathPrivate=path;
				loaded=true;
			}
			foreach(Transform ch in transform) {
				if(ch.GetComponent<ControlFace>()==null) ch.gameObject.hideFlags=HideFlags.HideInHierarchy;
			}
		}

		public virtual void Read() {
			string line=ReadLine();
			if(line==null) return;
			int work=int.Parse(line);
			Read(work);
		}

		public virtual void Write() {
			
		}
		
		protected bool SendLine (object obj) {
			if(MiniLab.lab==null) return false;
			return MiniLab.lab.SendLine(obj);
		}

		protected string ReadLine () {
			if(MiniLab.lab==null) return null;

			return MiniLab.lab.ReadLine();
		}

		public virtual void Read (int work) {
			switch (work) {
			case work_enable:
				transform.gameObject.SetActive(true);
				break;
			case work_disable:
				transform.gameObject.SetActive(false);
				break;
			case work_setFront:
				transform.SetAsLastSibling();
				break;
			case work_setRear :
				transform.SetAsFirstSibling();
				break;
			}
		}
		
		/// <summary>
		/// Reads r, g, b and a on four lines; if any line is missing the whole colour is dropped
		/// and null is returned.
		/// </summary>
		protected ColorClass ReadColor () {
			string line;
			ColorClass cc=new ColorClass();
			line=ReadLine();
			if(line==null) return null;
			cc.c.r=float.Parse(line, CultureInfo.InvariantCulture);
			line=ReadLine();
			if(line==null) return null;
			cc.c.g=float.Parse(line, CultureInfo.InvariantCulture);
			line=ReadLine();
			if(line==null) return null;
			cc.c.b=float.Parse(line, CultureInfo.InvariantCulture);
			line=ReadLine();
			if(line==null) return null;
			cc.c.a=float.Parse(line, CultureInfo.InvariantCulture);
			return cc;
		}
		
		protected Vector3Class ReadVector3 () {
			string line;
			Vector3Class v3c=new Vector3Class();
			line=ReadLine();
			if(line==null) return null;
			v3c.v.x=float.Parse(line, CultureInfo.InvariantCulture);
			line=ReadLine();
			if(line==null) return null;
			v3c.v.y=float.Parse(line, CultureInfo.InvariantCulture);
			line=ReadLine();
			if(line==null) return null;
			v3c.v.z=float.Parse(line, CultureInfo.InvariantCulture);
			return v3c;
		}
	}
}
