/*
 * Selector wraps a Dropdown as a bench control. SaveBench emits code that recreates its colours,
 * text settings, options and current value. GenerateMyCodes emits a declaration with the 1-based
 * id, one constant per option index, and a set call. Write sends the id line and then the selected
 * index. Read and set apply an index sent by the target.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace MiniLab
{
	public class Selector : Control, ControlFace
	{
        public int fontSize = 14;
        public DirectionLCR alignment = DirectionLCR.center;
        public FontStyle fontStyle;
        public Color textColor;
        public Color color;
        /// <summary>
        /// True only inside set, so a Write that runs while the target changes the value sends
        /// nothing back.
        /// </summary>
        bool writeByTarget = false;

        public override void SetID ()
        {
            base.SetID();
        }

        public override void SaveBench (StreamWriter writer)
        {
            BenchWriteGo(writer, "selector");
            writer.Write ("        selector=tr.GetComponent<Selector>();\r\n" +
                "        selector.color=new Color(" + ColorToString(color) + ");\r\n");
            BenchWriteText(writer, "selector", fontStyle, fontSize, alignment, textColor);
			Dropdown d=GetComponent<Dropdown>();
            writer.Write ("        dd = tr.GetComponent<Dropdown> ();\r\n");
			foreach (Dropdown.OptionData v in d.options)
                writer.Write ("        dd.options.Add(new Dropdown.OptionData(\"" + EscapeText(v.text) + "\"));\r\n");
            // The value goes after the options, which it must stay inside.
            writer.Write ("        dd.value=" + d.value + ";\r\n");
            writer.Write("        selector.OnValidate();\r\n");
        }

        public override void GenerateCodes (string path)
        {
            base.GenerateCodes(path);
        }

        public override void GenerateMyCodes (Target tg)
		{
			MiniLab.lab.bench.tg.codes+="Selector "+path+"("+(id+1)+");\r\n";
			int i=0;
			foreach(Dropdown.OptionData v in GetComponent<Dropdown>().options)
				MiniLab.lab.bench.tg.codes+="   static const int "+path+"_"+v.text+" = "+(i++)+";\r\n";
			tg.codes+=path+".set(i0_);\r\n\r\n";
			base.GenerateMyCodes (tg);
		}

		/// <summary>
		/// The same colour goes to every dropdown image, and the same text settings go to both the
		/// label and the item label template.
		/// </summary>
		public override void OnValidate ()
		{
            GetComponent<Image>().hideFlags = HideFlags.HideInInspector;
            GetComponent<CanvasRenderer>().hideFlags = HideFlags.HideInInspector;
            GetComponent<Image>().color = color;
            transform.Find("Arrow").GetComponent<Image>().color = color;
            transform.Find("Template").GetComponent<Image>().color = color;
            transform.Find("Template/Viewport").GetComponent<Image>().color = color;
            transform.Find("Template/Viewport/Content/Item/Item Background").GetComponent<Image>().color = color;
            transform.Find("Template/Viewport/Content/Item/Item Checkmark").GetComponent<Image>().color = color;
            transform.Find("Template/Scrollbar").GetComponent<Image>().color = color;
            transform.Find("Template/Scrollbar/Sliding Area/Handle").GetComponent<Image>().color = color;
            Text t = transform.Find("Label").GetComponent<Text>();
            SetTextComponent(t, fontStyle, fontSize, alignment, textColor);
            t = transform.Find("Template/Viewport/Content/Item/Item Label").GetComponent<Text>();
            SetTextComponent(t, fontStyle, fontSize, alignment, textColor);
            base.OnValidate();
        }

        public override void Write()
        {
            if (writeByTarget)
                return;
            if(MiniLab.lab==null)
                return;
            if (MiniLab.lab.sp != null)
            {
                // If the id line fails, the value is not sent. While the link is blocked, SendLine
                // returns true and drops both lines.
                if (!SendLine(id + 1))
                    return;
                SendLine(GetComponent<Dropdown>().value);
            }
        }

        public override void Read (int work)
		{
            string s;
            switch (work)
			{
			case work_set:  // @set (int i0_) {
                // The index comes on one line, and int.Parse throws on text that is not an
                // integer. A timeout gives null, and nothing is set.
                s = ReadLine();
                if (s != null)
                    set(int.Parse(s));
				break;
			default:
				base.Read(work);
				break;
			}
		}
		
		public void set(int i0_)
		{
			// While blocked, the value is ignored, but Read has already taken its line, so the
			// stream stays in step.
			if (!MiniLab.lab.readable)
				return;
            writeByTarget = true;
            // The Dropdown clamps the value to the range of its options.
            GetComponent<Dropdown> ().value=i0_;
            writeByTarget = false;
        }
	}
}
