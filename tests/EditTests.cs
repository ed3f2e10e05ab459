/*
 * Tests the editing side of the rig by feeding editor command lines to the inherited Run, whose
 * returned text holds what was printed, including any "Error!" lines, and by reading components
 * back with Get through object paths such as "Group1/backgroundOfGroup". The tests cover how
 * inspector fields shape the built objects, the generated sketch and its saved file, and saving a
 * bench loader, attaching it and rebuilding the scene from it.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MiniLab.Tests
{
	public class EditTests : Scene
	{
		[Fact]
		public void J1_LookFollowsTheInspectorFields()
		{
			// Commands split into at most four words, so the last set keeps "Hello there" whole as
			// one value; colours are written as r,g,b,a.
			Run("add group Group1", "add textPanel Panel1 Group1", "set Group1 color 0,1,0,1", "set Group1 borderColor 0,0,1,1", "set Group1 borderThickness 5",
				"set Panel1 margin 3", "set Panel1 alignment left", "set Panel1 text Hello there");
			// The group's own Image takes borderColor, and its backgroundOfGroup child takes
			// color, inset by borderThickness on each side.
			Assert.Equal(new Color(0, 0, 1, 1), Get<Image>("Group1").color);
			Assert.Equal(new Color(0, 1, 0, 1), Get<Image>("Group1/backgroundOfGroup").color);
			Assert.Equal(new Vector2(5, 5), Get<RectTransform>("Group1/backgroundOfGroup").offsetMin);
			Assert.Equal(new Vector2(-5, -5), Get<RectTransform>("Group1/backgroundOfGroup").offsetMax);
			// A panel margin of 3 pulls the text's top-right corner in to (-3,-3).
			Assert.Equal(new Vector2(-3, -3), Get<RectTransform>("Panel1/Text").offsetMax);
			Assert.Equal(TextAnchor.MiddleLeft, Get<Text>("Panel1/Text").alignment);
			Assert.Equal("Hello there", Get<Text>("Panel1/Text").text);
		}

		[Fact]
		public void J2_GenerateNumbersDepthFirstAndSavesTheSketch()
		{
			// Each set ends with OnValidate on the changed script, so setting generateCodes is
			// what runs generation.
			Run("add group Group1", "add bar Bar1 Group1", "add label Label1 Group1", "add selector Sel1", "option Sel1 Red", "option Sel1 Blue",
				"set Bench generateCodes true");
			string sketch = Get<Target>("Bench").codes;
			Assert.Contains("String title=\"Scene1\";", sketch);
			// Ids count from 1 depth first: Group1 is 1, its Bar1 2 and Label1 3, then the
			// root-level Sel1 4. Children take the group's name as a prefix, and each option
			// becomes a constant numbered from 0 in the order it was added.
			Assert.Contains("Group Group1(1);\r\nBar Group1_Bar1(2);\r\nTextPanel Group1_Label1(3);\r\nSelector Sel1(4);\r\n" +
				"   static const int Sel1_Red = 0;\r\n   static const int Sel1_Blue = 1;\r\n\r\nvoid setup () {", sketch);
			Assert.Contains("Serial.begin(9600);", sketch);
			Assert.Equal("Group1_Bar1.set(f01);\r\n\r\nGroup1_Bar1.setFront();\r\nGroup1_Bar1.setRear();\r\nGroup1_Bar1.disable();\r\nGroup1_Bar1.enable();\r\n",
				Get<Target>("Bar1").codes);
			Assert.StartsWith("Sel1.set(i0_);", Get<Target>("Sel1").codes);
			Assert.Equal(sketch, File.ReadAllText("Assets/MiniLab/Sketches/Scene1/Scene1.ino"));
			// The flag works once: it reads false again after the run.
			Assert.False(Get<Bench>("Bench").generateCodes);
		}

		[Fact]
		public void J3_SaveWritesTheLoaderAndRefusesAnEmptyBenchOrOneWithItsLoader()
		{
			// With an empty bench, saving prints the error and writes no file.
			Assert.Contains("Error! Nothing to save.", Run("set Bench saveBench true"));
			Assert.False(File.Exists("Assets/MiniLab/BenchFiles/Bench_Scene1.cs"));
			Run("add bar Bar1", "set Bench saveBench true");
			Assert.Contains("public class Bench_Scene1 : BasicBehaviour, BenchLoader", File.ReadAllText("Assets/MiniLab/BenchFiles/Bench_Scene1.cs"));
			// The file is deleted after attach, so the later refusal can only come from the loader
			// component now on the Bench.
			Run("attach");
			File.Delete("Assets/MiniLab/BenchFiles/Bench_Scene1.cs");
			Assert.Contains("Error! A Bench loader with the scene name is found.", Run("set Bench saveBench true"));
			Assert.False(File.Exists("Assets/MiniLab/BenchFiles/Bench_Scene1.cs"));
		}

		[Fact]
		public void J4_LoadRebuildsTheSavedBench()
		{
			// Saved where the decimal mark is a comma: the loader's numbers still take a point.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			// No loader has been attached yet, so loading is refused.
			Assert.Contains("Error! No BenchLoader found.", Run("set Bench loadBench true"));
			Run("add group Group1", "set Group1 borderThickness 4", "set Group1 borderColor 0,0,1,1", "add bar Bar1 Group1", "set Bar1 direction horizontal",
				"add check Check1 Group1", "set Check1 text On it", "set Check1 fontStyle Bold", "add selector Sel1", "option Sel1 Red", "option Sel1 Green",
				"option Sel1 Blue", "use Sel1 2", "set Sel1 textColor 0,1,0,1", "add textPanel Panel1", "set Panel1 margin 3", "set Panel1 text Hi");
			string[] shows = { "show", "show Group1", "show Sel1", "show Panel1" };
			// The shows print the hierarchy and every public value, so matching text after loading
			// means every shown value was rebuilt.
			string before = Run(shows);
			Assert.DoesNotContain("Error!", Run("set Bench saveBench true", "attach", "set Bench loadBench true"));
			Assert.Equal(before, Run(shows));
			Assert.Equal(2, Get<Dropdown>("Sel1").value);
		}

		[Fact]
		public void J5_InfoFlagsOpenTheirAddressesAndReset()
		{
			// Each flag prints one OpenURL line, in the order set; setting id prints nothing.
			string output = Run("set Info GoProductSite true", "set Info OpenManual true", "set Info ArduinoExamples true", "set Info id 12");
			Assert.Equal(new[] { "OpenURL http://product-site.example", "OpenURL Assets/MiniLab/manual.htm", "OpenURL Assets/MiniLab/arduino" },
				output.Split('\n').Select(l => l.Trim()).Where(l => l != "").ToArray());
			Info info = Get<Info>("Info");
			Assert.False(info.GoProductSite || info.OpenManual || info.ArduinoExamples);
			// The id set to 12 is cleared along with the flags.
			Assert.Null(info.id);
		}
	}
}
