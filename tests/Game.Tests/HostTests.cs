using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's screen and finger (host/Program.cs, run each frame as the program runs it) in the garage interior: what
/// it prints, and what a typed line taps.
/// </summary>
public class HostTests
{
	[Fact]
	public void ATypedNameTapsTheSecondOfTwoSameNamedCardsAndThenAPrintedObjectOfTheScene()
	{
		using (Garage garage = new Garage())
		{
			garage.Enter();
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				// The program's frame: the finger's step, the screen, then the engine's step.
				HashSet<string> shown = new HashSet<string>();
				Func<string, bool> printed = aLine => StandInEngine.RunUntil(() =>
				{
					Program.Finger();
					Program.Show(shown);
					return output.ToString().Split(Environment.NewLine).Any(aPrinted => aPrinted.Contains(aLine));
				}, Garage.MAX_FRAMES);

				Assert.True(printed("[tap: NextSkin, BackSkin, MoreInfo, Video, Image, Option, Close, Trigger#1, Trigger#2]"));
				Program.Tap("Trigger#2");
				Assert.Contains("CHARACTER:SELECT:Revvit:DEFAULT_SKIN", GA.API.Design.Sent.Select(aEvent => aEvent.EventName));

				// Revvit's care: its body turns it on a tap, a press and a release a frame later.
				Assert.True(printed("[world] Body"));
				CharacterRotator turn = Garage.Level.m_ReptoolLoader.Rotator;
				float before = turn.CurrentAngle;
				Program.Tap("Body");
				Assert.True(StandInEngine.RunUntil(() => { Program.Finger(); return turn.CurrentAngle != before && !turn.IsRotating; }, Garage.MAX_FRAMES));
				Assert.Empty(StandInEngine.Errors);
			}
			finally
			{
				Console.SetOut(console);
			}
		}
	}
}
