/*
 * Plays the scene against a simulated board on a socat pseudo-terminal. The constructor adds one
 * of each control and points MiniLab's PortName at the Board's end; play opens the port, and
 * Frames drives editor.Frame at a chosen Time.time so that the board's lines are read and applied.
 * The board's words are sent one per line, and the bench's lines are read back one at a time.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace MiniLab.Tests
{
	public class PlayTests : Scene
	{
		readonly Board board;

		/// <summary>
		/// Each test gets its own Board, killed in Dispose.
		/// </summary>
		public PlayTests()
		{
			board = new Board();
			// Ids follow the order added: Bar1 1, Check1 2, Push1 3, Slide1 4, Sel1 5, Panel1 6.
			Run("add bar Bar1", "add check Check1", "add push Push1", "add slideBar Slide1", "add selector Sel1", "option Sel1 a", "option Sel1 b",
				"option Sel1 c", "add textPanel Panel1", "set MiniLab PortName " + board.Port);
		}

		void Play()
		{
			Run("play");
			Assert.Equal("-1", board.Read());
			Assert.Equal("Scene1", board.Read());
		}

		/// <summary>
		/// Frame sets Time.time to the given value, so repeated frames at the default stay at
		/// second 1.
		/// </summary>
		void Frames(int count, float time = 1)
		{
			for (int i = 0; i < count; i++)
				editor.Frame(time);
		}

		void AssertShown(string error)
		{
			Assert.True(editor.Find("Info").activeSelf);
			Assert.Equal(error, Get<Text>("Info/Panel/Text").text);
		}

		[Fact]
		public void J6_PlaySendsTheStartAndTheSceneName()
		{
			Play();
		}

		[Fact]
		public void J6_APortThatOpensNothingShowsTheError()
		{
			// The suffix names a path that does not exist; the error shows after the first frame.
			Run("set MiniLab PortName " + board.Port + "-none", "play");
			Frames(1);
			AssertShown("Error! The port does NOT work.");
		}

		[Fact]
		public void J7_TheBoardDrivesTheControls()
		{
			// Where the decimal mark is a comma, the board's numbers still come with a point.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Play();
			// The slider is sent 20 with a maximum of 10, so its value clamps to 10.
			board.Send("1 5 0.25 2 5 1 5 5 2 4 5 0 10 20 6 5 1 0.5 0 1 6 4 hello");
			Frames(6);
			Assert.Equal(new Vector3(1, 0.25f, 1), Get<Transform>("Bar1/Panel").localScale);
			Assert.True(Get<Toggle>("Check1").isOn);
			Assert.Equal(2, Get<Dropdown>("Sel1").value);
			Slider slider = Get<Slider>("Slide1");
			Assert.Equal(new[] { 0f, 10, 10 }, new[] { slider.minValue, slider.maxValue, slider.value });
			Assert.Equal(new Color(1, 0.5f, 0, 1), Get<Image>("Panel1").color);
			Assert.Equal("hello", Get<Text>("Panel1/Text").text);

			// Traced by the asserts: "1 1" hides Bar1, "1 0" shows it, "1 2" moves it last among
			// the Bench's children and "1 3" first.
			board.Send("1 1");
			Frames(1);
			Assert.False(editor.Find("Bar1").activeSelf);
			board.Send("1 0 1 2");
			Frames(2);
			Transform bench = editor.Find("Bench").transform;
			Assert.True(editor.Find("Bar1").activeSelf);
			Assert.Equal("Bar1", bench.Cast<Transform>().Last().name);
			board.Send("1 3");
			Frames(1);
			Assert.Equal("Bar1", bench.Cast<Transform>().First().name);

			// Only ids 1 to 6 exist, so 7 is refused; the bench sends -2 and closes, and the next
			// Read gives null.
			board.Send("7");
			Frames(1);
			AssertShown("Error! The value from the target is neither a special message nor a valid control id.\r\nThe port is closed.");
			Assert.Equal("-2", board.Read());
			Assert.Null(board.Read());
		}

		[Fact]
		public void J8_BoardMessagesPrintPlayAndShowTheTitleError()
		{
			Play();
			board.Send("-2 hello -3 -4 -5 -6 -7 -1 Other");
			Frames(7);
			Assert.Contains("hello", output.ToString());
			AssertShown("Error! The scene title DIFFERS from the target title: Other\r\nThe port is closed.");
			Assert.Equal("-2", board.Read());
		}

		[Fact]
		public void J9_UserInputReachesTheBoardButTheBoardsValuesAreNotEchoed()
		{
			// Where the decimal mark is a comma, the board is still sent a point.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Play();
			// Each use writes the control's id and any value, with a point as the decimal mark.
			Run("use Check1 true", "use Push1", "use Slide1 0.5", "use Sel1 1");
			Assert.Equal(new[] { "2", "1", "3", "4", "0.5", "5", "1" }, Enumerable.Range(0, 7).Select(i => board.Read()).ToArray());
			// After these board values, the next line the bench writes is the push's 3, so the
			// changes they cause are not echoed to the board.
			board.Send("2 5 0 4 5 0 1 0.25 5 5 2");
			Frames(3);
			Assert.False(Get<Toggle>("Check1").isOn);
			Run("use Push1");
			Assert.Equal("3", board.Read());
		}

		[Fact]
		public void J10_UnlicensedTrafficBlocksEveryTenSeconds()
		{
			Play();
			// From 10.5 s the Info panel shows and the board's 0.25 is not applied by 11 s; at 21
			// s the panel hides and traffic flows both ways.
			Frames(1, 10.5f);
			Assert.True(editor.Find("Info").activeSelf);
			board.Send("1 5 0.25");
			Run("use Push1");
			Frames(1, 11);
			Assert.Equal(new Vector3(1, 0.5f, 1), Get<Transform>("Bar1/Panel").localScale);

			Frames(1, 21);
			Assert.False(editor.Find("Info").activeSelf);
			Run("use Check1 true");
			Assert.Equal("2", board.Read());
			board.Send("1 5 0.25");
			Frames(1, 22);
			Assert.Equal(new Vector3(1, 0.25f, 1), Get<Transform>("Bar1/Panel").localScale);
		}

		[Fact]
		public void J11_QuitSendsTheEndAndClosesThePort()
		{
			Play();
			// Quit returns false; since play began, OnApplicationQuit runs and the bench sends -2
			// and closes.
			Assert.False(editor.Run("quit"));
			Assert.Equal("-2", board.Read());
			Assert.Null(board.Read());
		}

		public override void Dispose()
		{
			// The Board is killed before the base cleanup.
			board.Dispose();
			base.Dispose();
		}
	}
}
