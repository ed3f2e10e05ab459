/*
 * Contract that MiniLab.Start uses to give each bench child an id, plus calls for saving and code
 * generation.
 */
using System.IO;

namespace MiniLab
{
	public interface ControlFace
	{
		void SetID ();
		void SaveBench (StreamWriter writer);
		void GenerateCodes (string path);
		void GenerateMyCodes (Target tg);
    }
}
