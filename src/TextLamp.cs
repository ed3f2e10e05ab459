/*
 * TextLamp is a TextControl with a background colour and a text margin. OnValidate applies both.
 * The target can recolour it through Read and set(Color), and GenerateMyCodes adds that set call
 * before the base output.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniLab
{
	public class TextLamp : TextControl
	{
        public Color color;
        public int margin;

        public override void GenerateMyCodes (Target tg)
		{
			tg.codes+=path + ".set(color);\r\n\r\n";
            base.GenerateMyCodes(tg);
		}

		public override void OnValidate ()
		{
            GetComponent<Image>().hideFlags = HideFlags.HideInInspector;
            GetComponent<Image>().color = color;
            SetRectTransformMargin(transform.Find("Text"), margin);
            base.OnValidate();
		}

		public override void Read (int work)
		{
			switch (work)
			{
			case work_set:  // @set (Color color) {
				ColorClass cc = ReadColor();
				// A null result changes nothing.
				if (cc != null)
					set(cc.c);
				break;
			default:
				base.Read(work);
				break;
			}
		}
		
		public void set (Color color)
		{
			if (!MiniLab.lab.readable)
				return;
            // Only the Image colour changes, not the color field, so OnValidate and SaveBench
            // still use the stored colour.
            GetComponent<Image>().color = color;
		}
    }
}
