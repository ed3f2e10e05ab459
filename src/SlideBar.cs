/*
 * SlideBar wraps a Slider as a bench control. SaveBench emits code for its colours and direction,
 * and GenerateMyCodes declares it with its 1-based id and a set call taking a range and a value.
 * Write sends the id and then the float value. Read takes a three-float packet from the target and
 * applies it through set, using writeByTarget so the change is not sent back.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace MiniLab
{
	public class SlideBar : Control, ControlFace
	{
        public Color color;
        public Color backgroundColor;
        public Slider.Direction direction;
        bool writeByTarget = false;

		public override void SetID ()
		{
            base.SetID();
		}

		public override void SaveBench (StreamWriter writer)
		{
			BenchWriteGo (writer, "slideBar");
			// The emitted code ends with OnValidate, so the saved colours and direction reach the
			// Slider.
			writer.Write("        slideBar=tr.GetComponent<SlideBar>();\r\n" + 
				"        slideBar.color=new Color("+ColorToString(color)+");" + 
				"\r\n        slideBar.backgroundColor=new Color("+ColorToString(backgroundColor)+");" +
                "\r\n        slideBar.direction=Slider.Direction." + direction + ";\r\n" +
				"        slideBar.OnValidate();\r\n");
		}

		public override void GenerateCodes (string path)
		{
			base.GenerateCodes (path);
		}

		public override void GenerateMyCodes (Target tg)
		{
			MiniLab.lab.bench.tg.codes+="SlideBar "+path+"("+(id+1)+");\r\n";
			tg.codes+=path+".set(fMin, fMax, f);\r\n\r\n";
			base.GenerateMyCodes (tg);
		}

		public override void OnValidate ()
		{
			GetComponent<Slider>().hideFlags=HideFlags.HideInInspector;
			transform.Find("Fill Area/Fill").GetComponent<Image>().color=color;
			transform.Find("Handle Slide Area/Handle").GetComponent<Image>().color=color;
			transform.Find("Background").GetComponent<Image>().color=backgroundColor;
            GetComponent<Slider>().direction=direction;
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
                if (!SendLine(id + 1))
                    return;
                // SendLine formats the float with the invariant culture, so the decimal separator
                // is always a point.
                SendLine(GetComponent<Slider>().value);
            }
        }

        public override void Read (int work)
		{
			Vector3Class v3c;
			switch (work)
			{
			case work_set:  // @set (float fMin, float fMax, float f) {
				// The three floats arrive packed as x, y and z, which become min, max and value.
				v3c = ReadVector3();
				if (v3c != null)
					set(v3c.v.x, v3c.v.y, v3c.v.z);	
				break;
			default:
				base.Read(work);
				break;
			}
		}
		
		public void set(float fMin, float fMax, float f)
		{
			if (!MiniLab.lab.readable)
				return;
            writeByTarget = true;
            Slider s=GetComponent<Slider> ();
            // Min and max are set before the value, because the Slider clamps the value to its
            // range. For example, with an old range of 0..1, set(0, 100, 50) keeps 50. Setting the
            // value first would clamp it to 1.
            s.minValue=fMin;
            s.maxValue=fMax;
            s.value=f;
            writeByTarget = false;
        }
	}
}
