/*
 * Push is a TextLamp registered under its own type name. SaveBench emits lines that rebuild its
 * colour, text settings and margin, and then call OnValidate. GenerateMyCodes declares it for the
 * target with its 1-based id.
 */
using System.IO;
using UnityEngine.UI;
using UnityEngine;

namespace MiniLab
{
	public class Push : TextLamp, ControlFace
	{
		public override void SetID ()
		{
            base.SetID();
		}

		public override void SaveBench (StreamWriter writer)
		{
			BenchWriteGo (writer, "push");
			writer.Write("        push=tr.GetComponent<Push>();\r\n" +
				"        push.color=new Color("+ColorToString(color)+");\r\n");
			BenchWriteText(writer, "push", text, fontStyle, fontSize, alignment, textColor);
			writer.Write("        push.margin=" + margin + ";\r\n        push.OnValidate();\r\n");
		}

        public override void GenerateCodes (string path)
		{
			base.GenerateCodes (path);
		}

		public override void GenerateMyCodes (Target tg)
		{
			MiniLab.lab.bench.tg.codes+="Push "+path+"("+(id+1)+");\r\n";
			base.GenerateMyCodes (tg);
		}

		public override void OnValidate ()
		{
			GetComponent<Button>().hideFlags=HideFlags.HideInInspector;
            base.OnValidate();
		}

		public override void Write ()
		{
			if(MiniLab.lab==null)
				return;
			// Only the id line goes out. Unlike Selector and SlideBar, no value line follows.
			if(MiniLab.lab.sp!=null)
				SendLine(id+1);
		}
	}
}
