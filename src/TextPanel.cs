/*
 * TextPanel is a TextLamp registered under its own type name. SaveBench emits lines that rebuild
 * its colour, text settings and margin, then call OnValidate. GenerateMyCodes declares it for the
 * target and adds the set call inherited from TextLamp.
 */
using System.IO;
using UnityEngine.UI;
using UnityEngine;

namespace MiniLab
{
	public class TextPanel : TextLamp, ControlFace
	{
		public override void SetID ()
		{
            base.SetID();
		}

		public override void SaveBench (StreamWriter writer)
		{
			BenchWriteGo (writer, "textPanel");
			writer.Write("        textPanel=tr.GetComponent<TextPanel>();\r\n" +
				"        textPanel.color=new Color("+ColorToString(color)+");\r\n");
			BenchWriteText(writer, "textPanel", text, fontStyle, fontSize, alignment, textColor);
			writer.Write("        textPanel.margin=" + margin + ";\r\n        textPanel.OnValidate();\r\n");
		}

        public override void GenerateCodes (string path)
		{
			base.GenerateCodes (path);
		}

		public override void GenerateMyCodes (Target tg)
		{
			// id+1 matches the 1-based ids that MiniLab.Update turns back into list indices.
			MiniLab.lab.bench.tg.codes+="TextPanel "+path+"("+(id+1)+");\r\n";
			base.GenerateMyCodes (tg);
		}
    }
}
