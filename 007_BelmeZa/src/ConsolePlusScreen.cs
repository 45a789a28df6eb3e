using System.Collections.Generic;

namespace BelmeZa
{
	/// <summary>
	/// The in-game log console: while its debugger device is active it keeps the last lines that
	/// ConsolePlusAppender hands it; ShowConsole says whether it is on screen.
	/// </summary>
	public static class ConsolePlusScreen
	{
		private const int MAX_LINES = 200;

		private static readonly Queue<string> s_Lines = new Queue<string>();
		private static bool s_IsActive;

		public static bool ShowConsole { get; set; }

		/// <summary>
		/// Starts or stops keeping lines; aClearLines drops the lines kept so far.
		/// </summary>
		public static void ActivateDebuggerDevice(bool aIsActive, bool aClearLines)
		{
			s_IsActive = aIsActive;
			if (aClearLines)
				s_Lines.Clear();
		}

		internal static void AddLine(string aLine)
		{
			if (!s_IsActive)
				return;

			if (s_Lines.Count == MAX_LINES)
				s_Lines.Dequeue();
			s_Lines.Enqueue(aLine);
		}
	}
}
